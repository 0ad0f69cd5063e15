using System;
using UnityEngine;

namespace TellaDor.Core.UI
{
    public class CustomButton : MonoBehaviour
    {
        public event Action OnClickButton;

        /// <summary>What the pointer handler calls when the user clicks the button.</summary>
        public void OnPointerClick()
        {
            OnClickButton?.Invoke();
        }
    }
}

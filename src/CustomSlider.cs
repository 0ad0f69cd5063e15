using System;
using UnityEngine.UI;

namespace TellaDor.Core.UI
{
    /// <summary>A slider that tells when the user moves it and when the user presses it.</summary>
    public class CustomSlider : Slider
    {
        public event Action OnChangeValue;
        public event Action OnClick;

        /// <summary>What the pointer handler calls when the user drags the slider to a value.</summary>
        public void MoveByUser(float newValue)
        {
            value = newValue;
            OnChangeValue?.Invoke();
        }

        /// <summary>What the pointer handler calls when the user presses the slider.</summary>
        public void OnPointerDown()
        {
            OnClick?.Invoke();
        }
    }
}

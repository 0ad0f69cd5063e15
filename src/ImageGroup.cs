using System;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>The images of a gauge drawn as a row of images (fuel, engine heating).</summary>
    [Serializable]
    public class ImageGroup
    {
        public Image[] totalImages;
    }
}

/*
 * Shows a fuel level as a row of images, lighting the first share of them white and dimming the
 * rest to dark grey.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class GasolineByImageHandler
    {
        private HDES_GP_GasolineByImage _descriptor;
        private Image[] _images;

        private Color darkGrey = new Color(0.2f, 0.2f, 0.2f);

        public GasolineByImageHandler(HDES_GP_GasolineByImage descriptor, Image[] images)
        {
            _descriptor = descriptor;
            _images = images;
        }

        /// <summary>
        /// Dims every image, which is the state shown before any fuel value is applied.
        /// </summary>
        internal void SetInitialValues()
        {
            foreach (var image in _descriptor.gasolineImages.totalImages)
            {
                image.color = darkGrey;
            }
        }

        internal void SetGasolineQuantity(float value)
        {
            // Example: value 0.6 with 8 images lights round(4.8) = 5 images. RoundToInt sends a
            // half to the even number, so 2.5 becomes 2.
            int imagesToLight = Mathf.RoundToInt(value * _descriptor.gasolineImages.totalImages.Length);

            for (int i = 0; i < imagesToLight; i++)
            {
                _descriptor.gasolineImages.totalImages[i].color = Color.white;
            }

            for (int i = imagesToLight; i < _descriptor.gasolineImages.totalImages.Length; i++)
            {
                _descriptor.gasolineImages.totalImages[i].color = darkGrey;
            }
        }
    }
}

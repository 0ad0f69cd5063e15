/*
 * Sets the heat and pressure sliders and shows or hides oil and battery level images by alpha for
 * a slider-based panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class PressionHeatBatteryHandler_Sliders
    {
        private HDES_TP_PressionHeatBattery_Sliders _descriptor;

        public PressionHeatBatteryHandler_Sliders(HDES_TP_PressionHeatBattery_Sliders descriptor)
        {
            _descriptor = descriptor;
        }

        /// <summary>
        /// Zeroes only the sliders the descriptor actually has, so panels without one of them still
        /// work.
        /// </summary>
        internal void SetInitialValues()
        {
            if (_descriptor.heatSlider.IsNotNull())
            {
                SetHeatSlider(0.0f);
            }

            if (_descriptor.barSlider.IsNotNull())
            {
                SetBarSlider(0.0f);
            }
        }

        internal void SetHeatSlider(float value)
        {
            _descriptor.heatSlider.value = value;
        }

        internal void SetBarSlider(float value)
        {
            _descriptor.barSlider.value = value;
        }

        /// <summary>
        /// The logo shows for any positive value, and image k shows when value is above k: 2.5
        /// lights indices 0 to 2 and hides the rest.
        /// </summary>
        internal void SetLevels(Image logo, Image[] levels, float value)
        {
            if (logo.IsNotNull())
            {
                SetActive(logo, value > 0.0f);
            }

            for (int k = 0; k < levels.Length; k++)
            {
                SetActive(levels[k], value > k);
            }
        }

        internal void OnOilLevel(float value)
        {
            SetLevels(_descriptor.OilOkLogo, _descriptor.OilOKLevel, value);
        }

        internal void OnBatteryLevel(float value)
        {
            SetLevels(_descriptor.BatteryOkLogo, _descriptor.BatteryOkLevel, value);
        }

        /// <summary>
        /// Only alpha changes, so hidden images stay active and keep their color.
        /// </summary>
        public void SetActive(Image sprite, bool set)
        {
            var color = sprite.color;
            color.a = set ? 1.0f : 0.0f;
            sprite.color = color;
        }
    }
}

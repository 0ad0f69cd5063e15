/*
 * Slider counterpart of the needle gauge: it writes brake pressure straight into the main and
 * secondary UI Slider values with no animation, skipping any slider that is null.
 */
namespace TellaDor.HUD
{
    public class AirPressure_Slider
    {
        private HDES_TP_AirPressure_Slider _descriptor;

        public AirPressure_Slider(HDES_TP_AirPressure_Slider descriptor)
        {
            _descriptor = descriptor;
        }

        internal void SetInitialValues()
        {
            if (_descriptor.AirPressureMainSlider.IsNotNull())
                _descriptor.AirPressureMainSlider.value = 0;

            if (_descriptor.AirPressureSecondarySlider.IsNotNull())
                _descriptor.AirPressureSecondarySlider.value = 0;
        }

        internal void SetAirPressureNeedles(float value)
        {
            if (_descriptor.AirPressureMainSlider.IsNotNull())
                _descriptor.AirPressureMainSlider.value = value + _descriptor.MainNeedleOffset;

            if (_descriptor.AirPressureSecondarySlider.IsNotNull())
                _descriptor.AirPressureSecondarySlider.value = value + _descriptor.SecondaryNeedleOffset;
        }
    }
}

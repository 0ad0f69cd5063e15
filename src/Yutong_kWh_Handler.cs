/*
 * Writes energy values into the descriptor's sliders and into two-decimal text. Each setter skips
 * silently when any of its UI elements is null.
 */
namespace TellaDor.HUD
{
    public class Yutong_kWh_Handler
    {
        readonly HDES_Yutong_kWh _descriptor;

        public Yutong_kWh_Handler(HDES_Yutong_kWh descriptor)
        {
            _descriptor = descriptor;
        }

        public void SetkWh_hValue(float value)
        {
            // The slider and the text must both exist; if either is missing, neither is updated.
            if (_descriptor.kwh_hSlider != null && _descriptor.kwh_hText != null)
            {
                _descriptor.kwh_hSlider.value = value;
                // F2 always shows two decimals, so 3.5 becomes "3.50".
                _descriptor.kwh_hText.text = value.ToString("F2");
            }
        }

        public void SetkWh_kmValue(float value)
        {
            if (_descriptor.kwh_kmSlider != null && _descriptor.kwh_kmText != null)
            {
                _descriptor.kwh_kmSlider.value = value;
                _descriptor.kwh_kmText.text = value.ToString("F2");
            }
        }
        public void SetkWValue(float value)
        {
            if (_descriptor.kwSlider != null)
            {
                // A Unity slider clamps to its own range, so the -110 written by the panels ends
                // at the slider's minimum when that is higher.
                _descriptor.kwSlider.value = value;
            }
        }
    }
}

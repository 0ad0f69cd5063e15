/*
 * Descriptor with a kW slider, plus kwh_h and kwh_km sliders that each have their own text label.
 */
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_Yutong_kWh : AbstractHComponentDescriptor
    {
        public Slider kwSlider;
        public Slider kwh_hSlider;
        public Text kwh_hText;
        public Slider kwh_kmSlider;
        public Text kwh_kmText;
    }
}

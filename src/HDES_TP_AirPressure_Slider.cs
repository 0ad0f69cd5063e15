/*
 * Same fields as the needle air-pressure descriptor, but with sliders in place of needles; the
 * offsets keep their needle names.
 */
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_TP_AirPressure_Slider : AbstractHComponentDescriptor
    {
        public Slider AirPressureMainSlider;
        public Slider AirPressureSecondarySlider;
        public float MainNeedleOffset;
        public float SecondaryNeedleOffset;
        public Image MainPressureTelltale;
        public Image SecondaryPressureTelltale;
    }
}

/*
 * Descriptor with heat and bar sliders, plus oil and battery logos that each come with an array of
 * level images.
 */
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_TP_PressionHeatBattery_Sliders : AbstractHComponentDescriptor
    {
        public Slider heatSlider;
        public Slider barSlider;
        public Image OilOkLogo;
        public Image[] OilOKLevel;
        public Image BatteryOkLogo;
        public Image[] BatteryOkLevel;
    }
}

/*
 * Descriptor holding two Needle gauges, plus, for oil and for battery, a logo image and an array
 * of level images.
 */
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_TP_PressionHeatBatteryOthers : AbstractHComponentDescriptor
    {
        public Needle HeatNeedle;
        public Needle BarNeedle;
        public Image OilOkLogo;
        public Image[] OilOKLevel;
        public Image BatteryOkLogo;
        public Image[] BatteryOkLevel;
    }
}

/*
 * Descriptor for a main and a secondary air-pressure needle, each paired with a float offset and a
 * telltale image.
 */
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_TP_AirPressure : AbstractHComponentDescriptor
    {
        public Needle AirPressureMainNeedle;
        public Needle AirPressureSecondaryNeedle;
        public float MainNeedleOffset;
        public float SecondaryNeedleOffset;
        public Image MainPressureTelltale;
        public Image SecondaryPressureTelltale;
    }
}

/*
 * Descriptor holding the single slider of an engine-temperature gauge.
 */
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_TP_EngineTemp_Slider : AbstractHComponentDescriptor
    {
        public Slider engineTempSlider;
    }
}

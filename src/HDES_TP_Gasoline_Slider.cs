/*
 * Descriptor holding the single slider of a fuel gauge.
 */
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_TP_Gasoline_Slider : AbstractHComponentDescriptor
    {
        public Slider gasolineSlider;
    }
}

/*
 * Descriptor that exposes one Unity Slider for its component to use.
 */
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_GP_HeatingSlider : AbstractHComponentDescriptor
    {
        public Slider heatingSlider;
    }
}

/*
 * Slider counterpart of HDES_TP_FakeNeedles, with one slider for each of the three gauges.
 */
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_TP_FakeSliders : AbstractHComponentDescriptor
    {
        public Slider AmmeterSlider;
        public Slider BrakePressureSlider;
        public Slider DieselExhaustSlider;
    }
}

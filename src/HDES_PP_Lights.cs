/*
 * Descriptor with one telltale image per light: the beams, front and rear fog lights, warning,
 * position lights and each blinker.
 */
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_PP_Lights : AbstractHComponentDescriptor
    {
        public Image BeamLights;
        public Image FrontFogLights;
        public Image RearFogLights;
        public Image Warning;
        public Image FullBeamLights;
        public Image PositionLights;
        public Image LeftBlinker;
        public Image RightBlinker;
    }
}

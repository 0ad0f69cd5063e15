/*
 * Descriptor with one image per wheel, one per transfer range (2H, 4H, 4L), two block images and a
 * differential image.
 */
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_PP_Indicators : AbstractHComponentDescriptor
    {
        public Image WheelFL;
        public Image WheelFR;
        public Image WheelBL;
        public Image WheelBR;
        public Image Transfer2H;
        public Image Transfer4H;
        public Image Transfer4L;
        public Image Block1;
        public Image Block2;
        public Image Differential;
    }
}

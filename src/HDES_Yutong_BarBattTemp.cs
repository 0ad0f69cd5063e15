/*
 * Descriptor with left and right bar objects, battery and battery-temperature square images, a
 * battery slider and a battery level text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_Yutong_BarBattTemp : AbstractHComponentDescriptor
    {
        public GameObject leftGOBar;
        public GameObject rightGOBar;
        public Image[] battSquares;
        public Image[] battTempSquares;
        public Slider battSlider;
        public Text battLevelText;
    }
}

/*
 * Descriptor for the replay controls: a position slider, play and pause buttons, and a time label.
 */
using TellaDor.Core.UI;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_Replay : AbstractHComponentDescriptor
    {
        public CustomSlider slider;
        public CustomButton playButton;
        public CustomButton pauseButton;
        public Text replayTime;
    }
}

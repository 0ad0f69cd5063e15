/*
 * Shows or hides the descriptor's wiper graphic by setting its alpha to 1 or 0, and leaves its
 * other color channels and its active state as they were.
 */
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class AbsAsrOthersHandler
    {
        private HDES_TP_AbsAsrOthers _descriptor;

        public AbsAsrOthersHandler(HDES_TP_AbsAsrOthers descriptor)
        {
            _descriptor = descriptor;
        }

        internal void SetWipers(bool state)
        {
            SetActive(_descriptor.Wiper, state);
        }

        public void SetActive(Graphic graphic, bool set)
        {
            var color = graphic.color;
            color.a = set ? 1.0f : 0.0f;
            graphic.color = color;
        }
    }
}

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

        internal void SetWipers(bool v)
        {
            SetActive(_descriptor.Wiper, v);
        }

        public void SetActive(Graphic graphic, bool set)
        {
            var sp = graphic.color;
            sp.a = set ? 1.0f : 0.0f;
            graphic.color = sp;
        }
    }
}

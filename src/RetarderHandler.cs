using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class RetarderHandler
    {
        private HDES_TP_Retarder _descriptor;

        public RetarderHandler(HDES_TP_Retarder descriptor)
        {
            _descriptor = descriptor;
        }

        internal void SetRetarder(int ret)
        {
            if (_descriptor.RetarderLogo.IsNotNull())
            {
                SetActive(_descriptor.RetarderLogo, ret >= 1);
            }

            if (_descriptor.RetarderLevels.Length != 0)
            {
                SetActive(_descriptor.RetarderLevels[0], ret >= 1);
                SetActive(_descriptor.RetarderLevels[1], ret >= 2);
                SetActive(_descriptor.RetarderLevels[2], ret >= 3);
                SetActive(_descriptor.RetarderLevels[3], ret >= 4);
                SetActive(_descriptor.RetarderLevels[4], ret >= 5);
            }

            if (_descriptor.RetarderTextLevel.IsNotNull())
            {
                SetRetarderText(ret);
            }
        }

        private void SetRetarderText(int ret)
        {
            SetActive(_descriptor.RetarderTextLevel, ret >= 1);
            _descriptor.RetarderTextLevel.text = ret.ToString();
        }

        internal void ShutDownRetarder()
        {
            if (_descriptor.RetarderLogo.IsNotNull())
            {
                SetActive(_descriptor.RetarderLogo, false);
            }

            if (_descriptor.RetarderLevels.Length != 0)
            {
                SetActive(_descriptor.RetarderLevels[0], false);
                SetActive(_descriptor.RetarderLevels[1], false);
                SetActive(_descriptor.RetarderLevels[2], false);
                SetActive(_descriptor.RetarderLevels[3], false);
                SetActive(_descriptor.RetarderLevels[4], false);
            }

            if (_descriptor.RetarderTextLevel.IsNotNull())
            {
                SetRetarderText(0);
            }
        }

        internal void SetRetarderTorque(bool v)
        {
            if (_descriptor.RetarderTorque.IsNotNull())
            {
                SetActive(_descriptor.RetarderTorque, v);
            }
        }

        public void SetActive(Graphic graphic, bool set)
        {
            var sp = graphic.color;
            sp.a = set ? 1.0f : 0.0f;
            graphic.color = sp;
        }
    }
}

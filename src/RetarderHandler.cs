/*
 * Shows a retarder level on a logo, a row of level images and a text, plus a torque image, each
 * shown or hidden through alpha. A missing logo, text or torque graphic is skipped.
 */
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

        internal void SetRetarder(int level)
        {
            if (_descriptor.RetarderLogo.IsNotNull())
            {
                SetActive(_descriptor.RetarderLogo, level >= 1);
            }

            // A non-empty RetarderLevels must hold at least five entries, since indices 0 to 4 are
            // read. Level 3 lights entries 0 to 2 and hides 3 and 4.
            if (_descriptor.RetarderLevels.Length != 0)
            {
                SetActive(_descriptor.RetarderLevels[0], level >= 1);
                SetActive(_descriptor.RetarderLevels[1], level >= 2);
                SetActive(_descriptor.RetarderLevels[2], level >= 3);
                SetActive(_descriptor.RetarderLevels[3], level >= 4);
                SetActive(_descriptor.RetarderLevels[4], level >= 5);
            }

            if (_descriptor.RetarderTextLevel.IsNotNull())
            {
                SetRetarderText(level);
            }
        }

        /// <summary>
        /// The text always gets the number, but it is visible only from level 1, so level 0 writes
        /// 0 with alpha 0.
        /// </summary>
        private void SetRetarderText(int level)
        {
            SetActive(_descriptor.RetarderTextLevel, level >= 1);
            _descriptor.RetarderTextLevel.text = level.ToString();
        }

        /// <summary>
        /// Gives the same result as SetRetarder(0) for the logo, levels and text.
        /// </summary>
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

        internal void SetRetarderTorque(bool state)
        {
            if (_descriptor.RetarderTorque.IsNotNull())
            {
                SetActive(_descriptor.RetarderTorque, state);
            }
        }

        /// <summary>
        /// Only alpha changes; RGB and the active state stay as they were.
        /// </summary>
        public void SetActive(Graphic graphic, bool set)
        {
            var color = graphic.color;
            color.a = set ? 1.0f : 0.0f;
            graphic.color = color;
        }
    }
}

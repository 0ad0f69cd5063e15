/*
 * Renders battery indicators by changing image alpha only; no objects are enabled or disabled. It
 * handles the bar frame images, a row of level squares with one lit, a slider with percent text,
 * and a row of temperature squares with one lit. The constructor computes the step sizes once from
 * the square counts: level spans 0 to 1 and temperature spans 0 to 150.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class Yutong_BarBattTemp_Handler
    {
        readonly HDES_Yutong_BarBattTemp _descriptor;

        float battSquareValue;
        float battTempSquareValue;

        public Yutong_BarBattTemp_Handler(HDES_Yutong_BarBattTemp descriptor)
        {
            _descriptor = descriptor;

            // With n squares the step is 1/(n-1); 11 squares give 0.1. An empty array gives -1,
            // but every caller checks Length first.
            battSquareValue = 1f / (_descriptor.battSquares.Length - 1);
            // 16 squares give 10 degrees per square, so a reading of 87 rounds 8.7 to square 9.
            battTempSquareValue = 150f / (_descriptor.battTempSquares.Length - 1);
        }

        public void SetBarLevel()
        {
            // Children change only when both bars pass ObjectUtil.IsNotNull.
            // GetComponentsInChildren includes the bar's own Image and, by default, only active
            // children.
            if (ObjectUtil.IsNotNull(_descriptor.leftGOBar) && ObjectUtil.IsNotNull(_descriptor.rightGOBar))
            {
                foreach (var sprite in _descriptor.leftGOBar.GetComponentsInChildren<Image>())
                {
                    SetActive(sprite, true);
                }

                foreach (var sprite in _descriptor.rightGOBar.GetComponentsInChildren<Image>())
                {
                    SetActive(sprite, true);
                }
            }
        }

        public void SetBattLevel(float value)
        {
            if (_descriptor.battSquares.Length > 0)
            {
                // The index is not clamped, so it stays inside the array only for values near 0 to
                // 1. With 11 squares, 0.37 lights square 4.
                int k = Mathf.RoundToInt(value / battSquareValue);

                foreach (Image battSprite in _descriptor.battSquares)
                {
                    SetActive(battSprite, false);
                }
                SetActive(_descriptor.battSquares[k], true);
                _descriptor.battSlider.value = value;
                // F0 rounds to a whole number, so 0.374 shows "37%".
                _descriptor.battLevelText.text = (value * 100).ToString("F0") + "%";
            }
        }

        public void SetBattTemp(float value)
        {
            if (_descriptor.battTempSquares.Length > 0)
            {
                // The clamp keeps out-of-range readings on the end squares; with 16 squares, 200
                // gives 20, which is clamped to 15.
                int j = Mathf.Clamp(Mathf.RoundToInt(value / battTempSquareValue), 0, _descriptor.battTempSquares.Length - 1);

                foreach (Image battTempSprite in _descriptor.battTempSquares)
                {
                    SetActive(battTempSprite, false);
                }
                SetActive(_descriptor.battTempSquares[j], true);
            }
        }

        internal void SetInitialValues()
        {
            ShutOffIndicators();
        }

        public void ShutOffIndicators()
        {
            if (ObjectUtil.IsNotNull(_descriptor.leftGOBar) && ObjectUtil.IsNotNull(_descriptor.rightGOBar))
            {
                foreach (var sprite in _descriptor.leftGOBar.GetComponentsInChildren<Image>())
                {
                    SetActive(sprite, false);
                }

                foreach (var sprite in _descriptor.rightGOBar.GetComponentsInChildren<Image>())
                {
                    SetActive(sprite, false);
                }
            }

            if (_descriptor.battTempSquares.Length > 0)
            {
                foreach (Image battTempSprite in _descriptor.battTempSquares)
                {
                    SetActive(battTempSprite, false);
                }
            }

            if (_descriptor.battSquares.Length > 0)
            {
                foreach (Image battSprite in _descriptor.battSquares)
                {
                    SetActive(battSprite, false);
                }

                // Level readouts are reset only when level squares exist, matching the guard in
                // SetBattLevel.
                _descriptor.battSlider.value = 0;
                _descriptor.battLevelText.text = "0%";
            }
        }

        /// <summary>
        /// Alpha 0 hides the image but keeps it active and keeps its RGB, so showing it again
        /// restores the same colour.
        /// </summary>
        public void SetActive(Image sprite, bool set)
        {
            Color c = sprite.color;
            c.a = set ? 1f : 0f;
            sprite.color = c;
        }
    }
}

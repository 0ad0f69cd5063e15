/*
 * Lights one of three gear sprites by alpha according to AutomaticGear, but only while the engine
 * runs or the key is in start position. Callers set the three properties first and then call
 * SetAutomaticGear. InitialValues hides all the sprites.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class Yutong_Gear_Handler
    {
        readonly HDES_Yutong_Gear _descriptor;

        public Yutong_Gear_Handler(HDES_Yutong_Gear descriptor)
        {
            _descriptor = descriptor;
        }

        public int AutomaticGear { get; set; }
        public bool IsStartPositionKey { get; set; }
        public bool IsEngineRunning { get; set; }

        public void SetAutomaticGear()
        {
            // With neither flag set, nothing is redrawn; the sprites are hidden only by
            // InitialValues.
            if (IsEngineRunning || IsStartPositionKey)
            {
                if (_descriptor.gears.Length > 0)
                {
                    // The mapping is reversed: 2 lights gears[2], 3 lights gears[1] and 4 lights
                    // gears[0], so at least three sprites are needed. Any other gear leaves the
                    // sprites as they were.
                    switch (AutomaticGear)
                    {
                        case 2:
                            foreach (var sprite in _descriptor.gears)
                            {
                                SetActive(sprite, false);
                            }
                            SetActive(_descriptor.gears[2], true);
                            break;
                        case 3:
                            foreach (var sprite in _descriptor.gears)
                            {
                                SetActive(sprite, false);
                            }
                            SetActive(_descriptor.gears[1], true);
                            break;
                        case 4:
                            foreach (var sprite in _descriptor.gears)
                            {
                                SetActive(sprite, false);
                            }
                            SetActive(_descriptor.gears[0], true);
                            break;
                        default:
                            break;
                    }
                }
            }

        }
        public void InitialValues()
        {
            foreach (var sprite in _descriptor.gears)
            {
                SetActive(sprite, false);
            }
        }

        /// <summary>
        /// Changes only the alpha, so the sprite stays active and keeps its colour.
        /// </summary>
        public void SetActive(Image sprite, bool set)
        {
            Color c = sprite.color;
            c.a = set ? 1f : 0f;
            sprite.color = c;
        }
    }
}

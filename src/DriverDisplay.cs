/*
 * Stateless formatters that write odometer, fuel, elapsed-time and placeholder strings into UI
 * Text fields, using the invariant culture so the decimal mark is always a dot.
 */
using System;
using System.Globalization;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class DriverDisplay
    {
        internal void SetKilometersTextValue(Text text, float value)
        {
            // Pads to at least three digits and rounds away the fraction: 7.4 shows as 007 and
            // 12345.6 as 12346.
            text.text = value.ToString("####000", CultureInfo.InvariantCulture);
        }
        internal void SetFuelTextValue(Text text, float value, bool isUSA)
        {
            if (isUSA)
            {
                // For example, 10 divided by 0.6214 is about 16.09, which the format below shows
                // as 16.1.
                value /= 0.6214f;
            }
            text.text = value.ToString("00.0", CultureInfo.InvariantCulture);
        }

        internal void ShutOffDisplay(Text text)
        {
            text.text = string.Empty;
        }

        internal void SetEmptyAutonomyText(Text text)
        {
            text.text = "---";
        }

        internal void SetNoCheckFuelText(Text text)
        {
            text.text = "--.-";
        }

        internal void SetTimeTextValue(Text text, float seconds)
        {
            TimeSpan ts = TimeSpan.FromSeconds(seconds);
            // Hours come from TotalHours, so they run past 24, and seconds are dropped: 3725 s
            // shows 01:02 and 90000 s shows 25:00.
            text.text = string.Format("{0:00}:{1:00}", (int)ts.TotalHours, ts.Minutes);
        }
    }
}

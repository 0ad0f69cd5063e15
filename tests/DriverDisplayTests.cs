/*
 * Checks the trip computer, placed once fed by the bus and once by telemetry (its PI twin),
 * through host scripts. The first test covers what it shows as the key turns, the engine runs and
 * the vehicle moves. The others cover how trip values are formatted and converted for the US
 * language, and when the autonomy reading appears. AssertTwinsShow cuts the printout per widget so
 * each expected line is checked in both twins of the same show.
 */
using System;
using Xunit;

namespace HudTests
{
    public class DriverDisplayTests
    {
        [Fact]
        public void TheTripComputerShowsTheLogoThenTheTripAndRefreshesTheFuelWhileDriving()
        {
            // Timeline of the eight shows: before the key; 1 s after the key; 1.5 s later; 0.5 s
            // after the engine runs and the speed is sufficient; 1 s and then 4 s after the
            // consumption changes; 0.5 s after the speed drops; 0.5 s after engine off and key
            // out.
            string output = HostScript.Run(
                "widget HCOM_DriverDisplay HDES_TP_DriverDisplay\nwidget HCOM_PI_DriverDisplay HDES_TP_DriverDisplay\n" +
                "vehicle FuelTank.Consumption 30\nvehicle FuelTank.MeanConsumption 25\n" +
                "bus Odometer 12345.6\nbus TimeTravelInSeconds 3725.0\n" +
                "telemetry Odometer 12345.6\ntelemetry TimeTravelInSeconds 3725\ntelemetry FuelConsumption 30\ntelemetry AverageFuelConsumption 25\n" +
                "start\nshow\n" +
                "bus IgnitionKey 0\ntelemetry IgnitionKey 0\nwait 1\nshow\nwait 1.5\nshow\n" +
                "bus EngineRunning true\ntelemetry MotorStatus 1\nbus SufficientSpeed true\ntelemetry SufficientSpeed 1\nwait 0.5\nshow\n" +
                "vehicle FuelTank.Consumption 35\nvehicle FuelTank.MeanConsumption 20\n" +
                "telemetry FuelConsumption 35\ntelemetry AverageFuelConsumption 20\nwait 1\nshow\nwait 4\nshow\n" +
                "bus SufficientSpeed false\ntelemetry SufficientSpeed 0\nwait 0.5\nshow\n" +
                "bus EngineRunning false\nbus IgnitionKey -1\ntelemetry MotorStatus 0\ntelemetry IgnitionKey -1\nwait 0.5\nshow\n");

            Assert.DoesNotContain("not done", output);
            // At start the logo object is active but both images are off and the trip texts are
            // empty.
            AssertTwinsShow(output, 0, "BrandLogo: active [off, off]", "OdometerText: \"\"", "TimeTravelText: \"\"");
            AssertTwinsShow(output, 1, "BrandLogo: active [on, on]", "OdometerText: \"\"");
            // 2.5 s after the key the logo is off and the trip shows: odometer 12345.6 rounds to
            // 12346, and 3725 s is 1 h 2 min 5 s, shown as hours and minutes, 01:02.
            AssertTwinsShow(output, 2, "BrandLogo: active [off, off]", "OdometerText: \"12346\"", "TimeTravelText: \"01:02\"",
                "CurrentFuelConsumptionText: \"\"", "AverageFuelConsumptionText: \"\"");
            AssertTwinsShow(output, 3, "CurrentFuelConsumptionText: \"30.0\"", "AverageFuelConsumptionText: \"25.0\"");
            // One second after the consumption changes, the current value already shows 35.0 but
            // the average still shows 25.0; only four seconds later does the average show 20.0.
            AssertTwinsShow(output, 4, "CurrentFuelConsumptionText: \"35.0\"", "AverageFuelConsumptionText: \"25.0\"");
            AssertTwinsShow(output, 5, "AverageFuelConsumptionText: \"20.0\"");
            // Without sufficient speed the current consumption is dashed while the odometer stays.
            AssertTwinsShow(output, 6, "CurrentFuelConsumptionText: \"--.-\"", "OdometerText: \"12346\"");
            AssertTwinsShow(output, 7, "OdometerText: \"\"", "TimeTravelText: \"\"", "CurrentFuelConsumptionText: \"\"",
                "AverageFuelConsumptionText: \"\"");
        }

        /// <summary>
        /// US rows show miles: 1000 km gives 621, distance 100 gives 062 (three digits,
        /// zero-padded), 80 gives 50, and consumption 30 and 25 become 48.3 and 40.2, about 1.609
        /// times as large. 90000 s is 25 hours, 25:00; in Spanish, 42.4 and 57.5 round to 042 and
        /// 058.
        /// </summary>
        [Theory]
        [InlineData("es-es", "12345.6", "42.4", "57.5", "3725.0", "30", "25", "12346", "042", "058", "01:02", "30.0", "25.0")]
        [InlineData("en-us", "1000.0", "100.0", "80.0", "90000.0", "30", "25", "621", "062", "050", "25:00", "48.3", "40.2")]
        public void TheTripIsShownInItsFormatsAndInMilesForTheUSA(string language, string odometer, string distance, string speed,
            string seconds, string consumption, string meanConsumption, string odometerText, string distanceText, string speedText,
            string timeText, string consumptionText, string meanConsumptionText)
        {
            string output = HostScript.Run(
                "config Configuration_Language " + language + "\nwidget HCOM_DriverDisplay HDES_TP_DriverDisplay\n" +
                "vehicle FuelTank.Consumption " + consumption + "\nvehicle FuelTank.MeanConsumption " + meanConsumption + "\n" +
                "bus Odometer " + odometer + "\nbus DistanceTraveled " + distance + "\nbus AverageVelocity " + speed +
                "\nbus TimeTravelInSeconds " + seconds + "\n" +
                "start\nbus EngineRunning true\nbus IgnitionKey 0\nbus SufficientSpeed true\nwait 0.1\nshow\n");

            Assert.Contains("OdometerText: \"" + odometerText + "\"", output);
            Assert.Contains("DistanceTraveledText: \"" + distanceText + "\"", output);
            Assert.Contains("AverageDistanceText: \"" + speedText + "\"", output);
            Assert.Contains("TimeTravelText: \"" + timeText + "\"", output);
            Assert.Contains("CurrentFuelConsumptionText: \"" + consumptionText + "\"", output);
            Assert.Contains("AverageFuelConsumptionText: \"" + meanConsumptionText + "\"", output);
        }

        /// <summary>
        /// 999.5 rounds up past 999 and is dashed; in en-us, 999 km shows as 621 miles, yet 1500 km
        /// is dashed although 932 miles would fit. Without a sufficient mean speed the text is
        /// empty.
        /// </summary>
        [Theory]
        [InlineData("es-es", "true", "999.0", "999")]
        [InlineData("es-es", "true", "999.5", "---")]
        [InlineData("en-us", "true", "999.0", "621")]
        [InlineData("en-us", "true", "1500.0", "---")]
        [InlineData("es-es", "false", "500.0", "")]
        public void TheAutonomyNeedsASufficientMeanSpeedAndIsDashedAbove999(string language, string sufficientMeanSpeed,
            string autonomy, string autonomyText)
        {
            string output = HostScript.Run(
                "config Configuration_Language " + language + "\nwidget HCOM_DriverDisplay HDES_TP_DriverDisplay\nstart\n" +
                "bus SufficientMeanSpeed " + sufficientMeanSpeed + "\nbus Autonomy " + autonomy + "\nbus EngineRunning true\nbus IgnitionKey 0\nshow\n");

            Assert.Contains("AutonomyText: \"" + autonomyText + "\"", output);
        }

        /// <summary>Each show prints the bus widget, then its PI twin: both must show every line.</summary>
        internal static void AssertTwinsShow(string output, int show, params string[] lines)
        {
            // Splitting on the HCOM_ prefix gives one part per printed panel, so show n's bus
            // widget is part 2n and its twin 2n+1; this holds only while each show prints exactly
            // these two widgets in that order.
            string[] panels = output.Split("HCOM_", StringSplitOptions.RemoveEmptyEntries);
            foreach (string line in lines)
            {
                Assert.Contains("  " + line + "\n", panels[2 * show]);
                Assert.Contains("  " + line + "\n", panels[2 * show + 1]);
            }
        }
    }
}

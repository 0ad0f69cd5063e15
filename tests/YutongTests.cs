/*
 * Runs HostScript.Run scripts for the Yutong battery, gear and power widgets, each declared as an
 * HCOM_ and an HCOM_PI_ twin, and checks the printed fields after each show. Every test first
 * asserts that "not done" never appears in the output. It then passes
 * DriverDisplayTests.AssertTwinsShow the index of a show and the field lines expected there. The
 * scripts move the key from unset to contact, then run the engine, then turn it off, changing
 * values along the way.
 */
using Xunit;

namespace HudTests
{
    public class YutongTests
    {
        [Fact]
        public void TheBatteryBarsLightWithTheKeyAndShowTheLevelAndTheTemperature()
        {
            // Battery 0.8 lights the fourth of five squares and 0.3 the second. Temperature 80
            // lights the third image and 140 the fifth. Show 0, before any key change, and show 3,
            // after key off, read "0%" with every square dark.
            string output = HostScript.Run(
                "widget HCOM_Yutong_BarBattTemp HDES_Yutong_BarBattTemp\nwidget HCOM_PI_Yutong_BarBattTemp HDES_Yutong_BarBattTemp\n" +
                "bus BatteryLevel 0.8\nbus EngineTemperature 80.0\ntelemetry BatteryLevel 0.8\ntelemetry EngineTemperature 80\n" +
                "start\nshow\n" +
                "bus IgnitionKey 0\ntelemetry IgnitionKey 0\nwait 0.5\nshow\n" +
                "bus EngineRunning true\ntelemetry MotorStatus 1\nbus BatteryLevel 0.3\ntelemetry BatteryLevel 0.3\n" +
                "bus EngineTemperature 140.0\ntelemetry EngineTemperature 140\nwait 0.5\nshow\n" +
                "bus EngineRunning false\nbus IgnitionKey -1\ntelemetry MotorStatus 0\ntelemetry IgnitionKey -1\nwait 0.5\nshow\n" +
                "bus IgnitionKey 0\ntelemetry IgnitionKey 0\nbus EngineTemperature 200.0\ntelemetry EngineTemperature -20\nwait 0.5\nshow\n");

            Assert.DoesNotContain("not done", output);
            // 200 degrees lights the last image of the 0..150 scale, -20 degrees the first.
            Assert.Contains("battTempSquares: [off, off, off, off, on]", output.Split("HCOM_")[9]);
            Assert.Contains("battTempSquares: [on, off, off, off, off]", output.Split("HCOM_")[10]);
            DriverDisplayTests.AssertTwinsShow(output, 0, "leftGOBar: active [off, off]", "battSquares: [off, off, off, off, off]",
                "battTempSquares: [off, off, off, off, off]", "battLevelText: \"0%\"");
            DriverDisplayTests.AssertTwinsShow(output, 1, "leftGOBar: active [on, on]", "rightGOBar: active [on, on]",
                "battSquares: [off, off, off, on, off]", "battTempSquares: [off, off, on, off, off]", "battSlider: 0.8",
                "battLevelText: \"80%\"");
            DriverDisplayTests.AssertTwinsShow(output, 2, "battSquares: [off, on, off, off, off]",
                "battTempSquares: [off, off, off, off, on]", "battSlider: 0.3", "battLevelText: \"30%\"");
            DriverDisplayTests.AssertTwinsShow(output, 3, "leftGOBar: active [off, off]", "rightGOBar: active [off, off]",
                "battSquares: [off, off, off, off, off]", "battTempSquares: [off, off, off, off, off]", "battSlider: 0",
                "battLevelText: \"0%\"");
        }

        [Fact]
        public void TheAutomaticGearLightsDNOrRWithTheKeyOnOrTheEngineRunningAndGoesOffWithThem()
        {
            // Gear 3 lights the middle of the three images, 4 the first and 2 the last. The last
            // show has the engine running while IgnitionKey is still -1, and it lights the middle
            // again, so a running engine alone is enough.
            string output = HostScript.Run(
                "widget HCOM_Yutong_Gear HDES_Yutong_Gear\nset gears 3\nwidget HCOM_PI_Yutong_Gear HDES_Yutong_Gear\nset gears 3\n" +
                "start\nbus IgnitionKey 0\ntelemetry IgnitionKey 0\nbus AutomaticGear 3\ntelemetry AutomaticGear 3\nwait 0.5\nshow\n" +
                "bus EngineRunning true\ntelemetry MotorStatus 1\nbus AutomaticGear 4\ntelemetry AutomaticGear 4\nwait 0.5\nshow\n" +
                "bus AutomaticGear 2\ntelemetry AutomaticGear 2\nwait 0.5\nshow\n" +
                "bus EngineRunning false\nbus IgnitionKey -1\ntelemetry MotorStatus 0\ntelemetry IgnitionKey -1\nwait 0.5\nshow\n" +
                "bus EngineRunning true\ntelemetry MotorStatus 1\nbus AutomaticGear 3\ntelemetry AutomaticGear 3\nwait 0.5\nshow\n");

            Assert.DoesNotContain("not done", output);
            DriverDisplayTests.AssertTwinsShow(output, 0, "gears: [off, on, off]");
            DriverDisplayTests.AssertTwinsShow(output, 1, "gears: [on, off, off]");
            DriverDisplayTests.AssertTwinsShow(output, 2, "gears: [off, off, on]");
            DriverDisplayTests.AssertTwinsShow(output, 3, "gears: [off, off, off]");
            DriverDisplayTests.AssertTwinsShow(output, 4, "gears: [off, on, off]");
        }

        [Fact]
        public void TheKwSliderFollowsTheEnginePowerWithTheKeyOnAndRestsAtMinus110()
        {
            // Both widgets get the kwSlider range -110 to 300, and only the bus widget gets ranges
            // for the two kWh sliders. kwSlider reads -110 before the key and after key off, 120
            // at contact and -50 with the engine running.
            string output = HostScript.Run(
                "widget HCOM_Yutong_kWh HDES_Yutong_kWh\nset kwSlider.minValue -110\nset kwSlider.maxValue 300\nset kwh_hSlider.maxValue 10\nset kwh_kmSlider.maxValue 10\n" +
                "widget HCOM_PI_Yutong_kWh HDES_Yutong_kWh\nset kwSlider.minValue -110\nset kwSlider.maxValue 300\n" +
                "bus EnginePower 120.0\ntelemetry EnginePower 120\nstart\nshow\n" +
                "bus IgnitionKey 0\ntelemetry IgnitionKey 0\nwait 0.5\nshow\n" +
                "bus EngineRunning true\ntelemetry MotorStatus 1\nbus EnginePower -50.0\ntelemetry EnginePower -50\nwait 0.5\nshow\n" +
                "bus EngineRunning false\nbus IgnitionKey -1\ntelemetry MotorStatus 0\ntelemetry IgnitionKey -1\nwait 0.5\nshow\n" +
                "bus EnergyPerHour 2.5\nbus EnergyPerKm 1.25\nshow\n");

            Assert.DoesNotContain("not done", output);
            // The energy values come only by bus, after key off and with no wait. The texts give
            // them with two decimals, so 2.5 reads "2.50".
            Assert.Contains("kwh_hSlider: 2.5\n  kwh_hText: \"2.50\"\n  kwh_kmSlider: 1.25\n  kwh_kmText: \"1.25\"\n", output);
            DriverDisplayTests.AssertTwinsShow(output, 0, "kwSlider: -110");
            DriverDisplayTests.AssertTwinsShow(output, 1, "kwSlider: 120");
            DriverDisplayTests.AssertTwinsShow(output, 2, "kwSlider: -50");
            DriverDisplayTests.AssertTwinsShow(output, 3, "kwSlider: -110");
        }
    }
}

/*
 * Runs host scripts that place each gauge widget beside its PI twin with the same layout. Both
 * feeds the same value to the data bus and to telemetry. The output is cut at each `show` into
 * blocks, which are compared with strings built by Twins, Images, Oil and Levels. The scripts step
 * through the key being unset, then at 0, then the engine running, and finally the key at -1. Each
 * test checks what a gauge shows at every stage.
 */
using System.Linq;
using Xunit;

namespace HudTests
{
    public class SliderGaugeTests
    {
        /// <summary>
        /// The text printed for a greyed image; lit images read just "on".
        /// </summary>
        private const string Grey = "on rgb(0.2,0.2,0.2)";

        [Fact]
        public void AirPressureSlidersShowThePressurePlusOffsetsAndLightTheTelltalesAtStart()
        {
            // The offsets are added to the pressure: with BrakePressure 5, the main slider shows 5
            // + 1 = 6 and the secondary 5 - 0.5 = 4.5.
            string layout = "set AirPressureMainSlider.maxValue 10\nset AirPressureSecondarySlider.maxValue 10\nset MainNeedleOffset 1\nset SecondaryNeedleOffset -0.5\n";
            string[] shows = Shows("widget HCOM_AirPressure_Slider HDES_TP_AirPressure_Slider\n" + layout
                + "widget HCOM_PI_AirPressure_Slider HDES_TP_AirPressure_Slider\n" + layout
                + "bus BrakePressure 5.0\ntelemetry BrakePressure 5\nstart\n"
                + "bus IgnitionKey 0\ntelemetry IgnitionKey 0\nwait 1\nshow\nwait 1.5\nshow\n"
                + "bus EngineRunning true\ntelemetry MotorStatus 1\nbus BrakePressure 7.5\ntelemetry BrakePressure 7.5\n"
                + "bus IgnitionKey 1\ntelemetry IgnitionKey 1\nwait 0.1\nshow\n"
                + "bus IgnitionKey -1\ntelemetry IgnitionKey -1\nwait 0.1\nshow\n", "HCOM_AirPressure_Slider");

            string pi = "HCOM_PI_AirPressure_Slider";
            // One second after the key reaches 0 both telltales are lit; by 2.5 s they are off.
            Assert.Equal(Twins(pi, "  AirPressureMainSlider: 6\n  AirPressureSecondarySlider: 4.5\n  MainPressureTelltale: on\n  SecondaryPressureTelltale: on\n"), shows[0]);
            Assert.Equal(Twins(pi, "  AirPressureMainSlider: 6\n  AirPressureSecondarySlider: 4.5\n  MainPressureTelltale: off\n  SecondaryPressureTelltale: off\n"), shows[1]);
            // With the engine running and the pressure at 7.5, the sliders read 8.5 and 7 and the
            // telltales are lit again.
            Assert.Equal(Twins(pi, "  AirPressureMainSlider: 8.5\n  AirPressureSecondarySlider: 7\n  MainPressureTelltale: on\n  SecondaryPressureTelltale: on\n"), shows[2]);
            // Key -1 drops both sliders to 0 and turns the telltales off.
            Assert.Equal(Twins(pi, "  AirPressureMainSlider: 0\n  AirPressureSecondarySlider: 0\n  MainPressureTelltale: off\n  SecondaryPressureTelltale: off\n"), shows[3]);
        }

        [Fact]
        public void FakeSlidersFollowTheKeyAndTheBrakePedal()
        {
            // Both sliders span 100..200, so each reading shows its share of that span.
            string layout = "set AmmeterSlider.minValue 100\nset AmmeterSlider.maxValue 200\nset DieselExhaustSlider.minValue 100\nset DieselExhaustSlider.maxValue 200\n";
            string[] shows = Shows("widget HCOM_FakeSliders HDES_TP_FakeSliders\n" + layout
                + "widget HCOM_PI_FakeSliders HDES_TP_FakeSliders\n" + layout + "start\n"
                + "bus IgnitionKey 0\ntelemetry IgnitionKey 0\nbus BrakePedal 0.5\ntelemetry BrakePedal 0.5\nwait 0.1\nshow\n"
                + "bus IgnitionKey 1\ntelemetry IgnitionKey 1\nwait 0.1\nshow\n"
                + "bus EngineRunning true\ntelemetry MotorStatus 1\nbus BrakePedal 0.7\ntelemetry BrakePedal 0.7\nwait 0.1\nshow\n"
                + "bus IgnitionKey -1\ntelemetry IgnitionKey -1\nwait 0.1\nshow\n", "HCOM_FakeSliders");

            string pi = "HCOM_PI_FakeSliders";
            // Worked: key 0 puts the ammeter a third of the way (133), key 1 halfway (150), and -1
            // back at its minimum. The exhaust goes 100, 185, 185, 100. Brake pressure is 0 at key
            // 0 with a 0.5 pedal, 0.1 at key 1, and 0.8 for a 0.7 pedal once the engine runs.
            Assert.Equal(Twins(pi, "  AmmeterSlider: 133\n  BrakePressureSlider: 0\n  DieselExhaustSlider: 100\n"), shows[0]);
            Assert.Equal(Twins(pi, "  AmmeterSlider: 150\n  BrakePressureSlider: 0.1\n  DieselExhaustSlider: 185\n"), shows[1]);
            Assert.Equal(Twins(pi, "  AmmeterSlider: 150\n  BrakePressureSlider: 0.8\n  DieselExhaustSlider: 185\n"), shows[2]);
            Assert.Equal(Twins(pi, "  AmmeterSlider: 100\n  BrakePressureSlider: 0\n  DieselExhaustSlider: 100\n"), shows[3]);
        }

        [Fact]
        public void FakeGaugesShownWithTheKeyAlreadyInStartComeUpInThatPosition()
        {
            // The key is written before the widgets exist and never changed, so the values checked
            // come from the key's state at start.
            string output = HostScript.Run("bus IgnitionKey 1\nwidget HCOM_FakeSliders HDES_TP_FakeSliders\n"
                + "set AmmeterSlider.minValue 100\nset AmmeterSlider.maxValue 200\nwidget HCOM_FakeNeedles HDES_TP_FakeNeedles\n"
                + "start\nwait 3\nshow\n");

            Assert.Contains("  AmmeterSlider: 150\n", output);
            Assert.Contains("  AmmeterNeedle: -89.9deg\n", output);
        }

        [Theory]
        [InlineData("HCOM_Gasoline_Slider", "HDES_TP_Gasoline_Slider", "gasolineSlider", "FillRate", "1", "0.6", "0.4", "0.3")]
        [InlineData("HCOM_EngineTemp_Slider", "HDES_TP_EngineTemp_Slider", "engineTempSlider", "EngineTemperature", "150", "60.5", "75.5", "90.5")]
        public void ASliderShowsItsValueWithTheKeyOnAndFollowsItWhileTheEngineRuns(string widget, string layout, string slider, string key, string max, string first, string second, string last)
        {
            // The twin's type name puts PI_ right after HCOM_, for example
            // HCOM_PI_Gasoline_Slider.
            string pi = widget.Replace("HCOM_", "HCOM_PI_");
            string range = "set " + slider + ".maxValue " + max + "\n";
            string[] shows = Shows("widget " + widget + " " + layout + "\n" + range + "widget " + pi + " " + layout + "\n" + range
                + Both(key, first) + "start\nshow\n" + Both("IgnitionKey", "0") + "wait 0.1\nshow\n"
                + Both(key, second) + "wait 0.1\nshow\n"
                + "bus EngineRunning true\ntelemetry MotorStatus 1\nwait 0.1\nshow\n"
                + Both(key, last) + "wait 0.1\nshow\n"
                + Both("IgnitionKey", "-1") + "wait 0.1\nshow\n", widget);

            // Per show: 0 before the key, then the first value. The first value is still held
            // after the source changes to the second value with the engine off. The second appears
            // once the engine runs, then the last value follows, and key -1 gives 0.
            string[] expected = { "0", first, first, second, last, "0" };
            Assert.Equal(expected.Select(value => Twins(pi, "  " + slider + ": " + value + "\n")), shows);
        }

        [Fact]
        public void HeatingSliderFollowsTheEngineTemperatureOnTheObserverPanel()
        {
            string output = HostScript.Run("widget HCOM_PI_HeatingSlider HDES_GP_HeatingSlider\nset heatingSlider.maxValue 150\n"
                + "telemetry EngineTemperature 80\nstart\ntelemetry IgnitionKey 0\nwait 0.1\nshow\n"
                + "telemetry EngineTemperature 85\nwait 0.1\nshow\ntelemetry MotorStatus 1\nwait 0.1\nshow\n"
                + "telemetry EngineTemperature 95.5\nwait 0.1\nshow\ntelemetry IgnitionKey -1\nwait 0.1\nshow\n");

            // The same pattern from telemetry alone: 80 stays while 85 is written with the engine
            // off, and 85 appears once MotorStatus is 1. The whole output is compared, so any
            // extra widget or error line fails the test.
            Assert.Equal(string.Concat(new[] { "80", "80", "85", "95.5", "0" }.Select(value => "HCOM_PI_HeatingSlider:\n  heatingSlider: " + value + "\n")), output);
        }

        [Fact]
        public void OilSlidersFollowTheEngineAndTheLevelsTheirValues()
        {
            string layout = "set heatSlider.maxValue 150\nset barSlider.maxValue 10\n";
            string[] shows = Shows("widget HCOM_PressionHeatBattery_Sliders HDES_TP_PressionHeatBattery_Sliders\n" + layout
                + "widget HCOM_PI_PressionHeatBattery_Sliders HDES_TP_PressionHeatBattery_Sliders\n" + layout
                + Both("MotorOilTem", "90.5") + Both("MotorOilPressure", "3.5") + "start\n"
                + Both("IgnitionKey", "0") + "wait 1\nshow\nwait 1.5\nshow\n"
                + "bus EngineRunning true\ntelemetry MotorStatus 1\nwait 0.1\nshow\n"
                + "bus OilLevel 2.0\nbus BatteryLevel 1.5\nwait 0.1\nshow\n"
                + Both("IgnitionKey", "-1") + "wait 0.1\nshow\n", "HCOM_PressionHeatBattery_Sliders");

            string pi = "HCOM_PI_PressionHeatBattery_Sliders";
            // With the key at 0 both sliders stay at 0 and both level rows light all five; by 2.5
            // s the oil row drops to four.
            Assert.Equal(Twins(pi, Oil("0", "0", 5, 5)), shows[0]);
            Assert.Equal(Twins(pi, Oil("0", "0", 4, 5)), shows[1]);
            // Once the engine runs, the sliders take 90.5 and 3.5.
            Assert.Equal(Twins(pi, Oil("90.5", "3.5", 4, 5)), shows[2]);
            // Only the bus gets OilLevel 2 and BatteryLevel 1.5, and only the first widget
            // changes, to 2 and 2 lit; the PI twin keeps 4 and 5.
            Assert.Equal(Oil("90.5", "3.5", 2, 2) + pi + ":\n" + Oil("90.5", "3.5", 4, 5), shows[3]);
            // Key -1 clears both widgets: sliders at 0, no levels lit, logos off.
            Assert.Equal(Oil("0", "0", 0, 0) + pi + ":\n" + Oil("0", "0", 0, 0), shows[4]);
        }

        [Fact]
        public void FuelImagesLightTheirShareAndAnEmptyLayoutDoesNothing()
        {
            // The third and fourth widgets get totalImages 0, so every show ends with their two
            // empty blocks.
            string output = HostScript.Run("widget HCOM_GasolineByImageHandler HDES_GP_GasolineByImage\n"
                + "widget HCOM_PI_GasolineByImageHandler HDES_GP_GasolineByImage\n"
                + "widget HCOM_PI_GasolineByImageHandler HDES_GP_GasolineByImage\nset gasolineImages.totalImages 0\n"
                + "widget HCOM_GasolineByImageHandler HDES_GP_GasolineByImage\nset gasolineImages.totalImages 0\n"
                + Both("FillRate", "0.7") + "start\n" + Both("IgnitionKey", "0") + "wait 0.1\nshow\n"
                + Both("FillRate", "0.3") + "wait 0.1\nshow\n"
                + "bus EngineRunning true\ntelemetry MotorStatus 1\nwait 0.1\nshow\n"
                + Both("IgnitionKey", "-1") + "wait 0.1\nshow\n");

            string empty = "HCOM_PI_GasolineByImageHandler:\n  gasolineImages.totalImages: []\nHCOM_GasolineByImageHandler:\n  gasolineImages.totalImages: []\n";
            // Splitting on those empty blocks leaves four shows and an empty tail, hence a length
            // of 5.
            string[] shows = output.Split(empty);
            Assert.Equal(5, shows.Length);
            string pi = "HCOM_PI_GasolineByImageHandler";
            // Lit per show: fill 0.7 lights 4 of 5, and the later 0.3 lights 2 only once the
            // engine runs; key -1 lights none.
            int[] lit = { 4, 4, 2, 0 };
            Assert.Equal(lit.Select(count => "HCOM_GasolineByImageHandler:\n" + Twins(pi, "  gasolineImages.totalImages: " + Images(i => i < count) + "\n")), shows.Take(4));
        }

        [Fact]
        public void EngineHeatingImagesLightTheOneForTheTemperature()
        {
            string[] shows = Shows("widget HCOM_EngineHeatingByImageHandler HDES_GP_EngineHeatingByImage\n"
                + "widget HCOM_PI_EngineHeatingByImageHandler HDES_GP_EngineHeatingByImage\n"
                + Both("EngineTemperature", "90.0") + "start\nshow\n" + Both("IgnitionKey", "0") + "wait 0.1\nshow\n"
                + Both("EngineTemperature", "105.0") + "wait 0.1\nshow\n"
                + "bus EngineRunning true\ntelemetry MotorStatus 1\nwait 0.1\nshow\n"
                + Both("IgnitionKey", "-1") + "wait 0.1\nshow\n", "HCOM_EngineHeatingByImageHandler");

            string pi = "HCOM_PI_EngineHeatingByImageHandler";
            // -1 means no image is white: none before the key, index 2 at 90, still 2 when 105
            // arrives with the engine off, 3 once it runs, and none at key -1.
            int[] white = { -1, 2, 2, 3, -1 };
            Assert.Equal(white.Select(index => Twins(pi, "  engineHeatingImages.totalImages: " + Images(i => i == index) + "\n")), shows);
        }

        /// <summary>Runs the script; each `show` gives the first widget's lines, then those of its PI twin.</summary>
        private static string[] Shows(string script, string widget)
        {
            string output = HostScript.Run(script);
            // Any script line the host cannot carry out prints "not done", so a mistyped line
            // fails the test here.
            Assert.DoesNotContain("not done", output);
            // Splitting on the first widget's header drops the text before the first show. The
            // twin's header, with PI_ after HCOM_, does not contain that header, so each piece
            // keeps both widgets' lines.
            return output.Split(widget + ":\n").Skip(1).ToArray();
        }

        private static string Twins(string pi, string fields)
        {
            // The same field lines twice, with the twin's header between them.
            return fields + pi + ":\n" + fields;
        }

        private static string Both(string key, string value)
        {
            // Bus and telemetry receive the same key and value, so both widgets of a pair get the
            // input.
            return "bus " + key + " " + value + "\ntelemetry " + key + " " + value + "\n";
        }

        internal static string Images(System.Func<int, bool> white)
        {
            // Always five images; white(i) picks the lit ones, and the rest print in grey.
            return "[" + string.Join(", ", Enumerable.Range(0, 5).Select(i => white(i) ? "on" : Grey)) + "]";
        }

        private static string Oil(string heat, string bar, int oil, int battery)
        {
            // A logo counts as on when at least one of its levels is lit.
            return "  heatSlider: " + heat + "\n  barSlider: " + bar + "\n"
                + "  OilOkLogo: " + (oil > 0 ? "on" : "off") + "\n  OilOKLevel: " + Levels(oil) + "\n"
                + "  BatteryOkLogo: " + (battery > 0 ? "on" : "off") + "\n  BatteryOkLevel: " + Levels(battery) + "\n";
        }

        private static string Levels(int lit)
        {
            // The first `lit` of five entries are on.
            return "[" + string.Join(", ", Enumerable.Range(0, 5).Select(i => i < lit ? "on" : "off")) + "]";
        }
    }
}

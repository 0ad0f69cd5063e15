/*
 * Runs HostScript.Run scripts that declare HUD widgets, feed vehicle state on the bus and in
 * telemetry, advance time with wait and print widgets with show. The tests then compare what each
 * show printed against the expected telltale states. Panels folds the output into one line per
 * widget, with the values in the order the class comment gives. Most tests declare an HCOM_ and an
 * HCOM_PI_ widget with one descriptor and send each value both ways, so each show yields two
 * matching lines.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace HudTests
{
    // Panels() gives each shown widget on one line with its values in layout order:
    // HDES_TP_Retarder: RetarderLogo, RetarderLevels, RetarderTextLevel, RetarderTorque;
    // HDES_PP_Indicators: WheelFL, WheelFR, WheelBL, WheelBR, Transfer2H, Transfer4H, Transfer4L, Block1, Block2, Differential;
    // HDES_PP_Lights: BeamLights, FrontFogLights, RearFogLights, Warning, FullBeamLights, PositionLights, LeftBlinker, RightBlinker.
    public class TelltaleTests
    {
        /// <summary>
        /// Each constant declares two widgets sharing one descriptor, so every show after it prints
        /// two panels in declaration order.
        /// </summary>
        private const string Retarders = "widget HCOM_Retarder HDES_TP_Retarder\nwidget HCOM_PI_Retarder HDES_TP_Retarder\n";
        private const string Indicators = "widget HCOM_PP_IndicatorsHandler HDES_PP_Indicators\nwidget HCOM_PI_PP_IndicatorsHandler HDES_PP_Indicators\n";
        /// <summary>
        /// KeyOn and KeyOff set the engine and the key on both sources at once. IgnitionKey goes
        /// from -1 with the key off, through 0, the contact position where these tests expect the
        /// self-test, to 1.
        /// </summary>
        private const string KeyOn = "bus EngineRunning true\nbus IgnitionKey 1\ntelemetry MotorStatus 1\ntelemetry IgnitionKey 1\n";
        private const string KeyOff = "bus EngineRunning false\nbus IgnitionKey -1\ntelemetry MotorStatus 0\ntelemetry IgnitionKey -1\n";

        [Fact]
        public void APanelComesUpInTheVehiclesStateGoesOffWithTheKeyAndSelfTestsAtContact()
        {
            // After KeyOff the retarder is dark and reads "0". One second after the key moves to
            // 0, the self-test lights all five level images, the torque and "5", though the level
            // sent is still 4.
            string output = HostScript.Run(KeyOn + "bus Retarder 4\ntelemetry Retarder 4\n" + Retarders + "start\nshow\n"
                + KeyOff + "wait 0.1\nshow\n"
                + "bus IgnitionKey 0\ntelemetry IgnitionKey 0\nwait 1\nshow\n");

            Assert.Equal(new[]
            {
                "HCOM_Retarder: on [on, on, on, on, off] \"4\" off",
                "HCOM_PI_Retarder: on [on, on, on, on, off] \"4\" off",
                "HCOM_Retarder: off [off, off, off, off, off] \"0\" off off",
                "HCOM_PI_Retarder: off [off, off, off, off, off] \"0\" off off",
                "HCOM_Retarder: on [on, on, on, on, on] \"5\" on",
                "HCOM_PI_Retarder: on [on, on, on, on, on] \"5\" on",
            }, Panels(output));
        }

        [Fact]
        public void TheTransferBlinksOnlyWithTheEngineRunningAndTheLockLightsBlock1AndDifferential()
        {
            // With the key at 1 but the engine not running, the first show is dark even with FourH
            // and the differential lock set. Once the engine runs, FourH lights the wheels,
            // Transfer4H, Block1 and Differential. After FourL, the wheels, Transfer4L and Block2
            // are lit at 0.5 s, but only Block1 and Differential 1 s later, so the transfer lights
            // blink and the lock lights hold.
            string output = HostScript.Run(Indicators + "start\nbus IgnitionKey 1\ntelemetry IgnitionKey 1\nwait 2.1\n"
                + "bus Transfer FourH\nbus DifferentialLock true\ntelemetry Transfer 1\ntelemetry DifferentialLock 1\nwait 0.1\nshow\n"
                + "bus EngineRunning true\ntelemetry MotorStatus 1\nwait 0.1\nshow\n"
                + "bus Transfer FourL\ntelemetry Transfer 2\nwait 0.5\nshow\nwait 1\nshow\n");

            Assert.Equal(new[]
            {
                "HCOM_PP_IndicatorsHandler: off off off off off off off off off off",
                "HCOM_PI_PP_IndicatorsHandler: off off off off off off off off off off",
                "HCOM_PP_IndicatorsHandler: on on on on off on off on off on",
                "HCOM_PI_PP_IndicatorsHandler: on on on on off on off on off on",
                "HCOM_PP_IndicatorsHandler: on on on on off off on on on on",
                "HCOM_PI_PP_IndicatorsHandler: on on on on off off on on on on",
                "HCOM_PP_IndicatorsHandler: off off off off off off off on off on",
                "HCOM_PI_PP_IndicatorsHandler: off off off off off off off on off on",
            }, Panels(output));
        }

        [Fact]
        public void LightTelltalesFollowTheBusAndTheBlinkersFollowItEveryFrameButInTheSelfTest()
        {
            // The first show is dark because the key was never set, and 1 s after the key goes to
            // 0 the self-test lights all eight. With the engine running, the lights follow the
            // bus, and the right blinker takes the left's place within one 0.1 s step.
            string output = HostScript.Run("widget PPLightsHandler HDES_PP_Lights\nstart\nbus BeamLights true\nbus LeftBlinkerLights true\nwait 0.1\nshow\n"
                + "bus IgnitionKey 0\nwait 1\nshow\nwait 1.1\nbus EngineRunning true\nbus IgnitionKey 1\nwait 0.1\nshow\n"
                + "bus RearFogLights true\nbus WarningLights true\nbus FullBeamLights true\nbus PositionLights true\n"
                + "bus LeftBlinkerLights false\nbus RightBlinkerLights true\nwait 0.1\nshow\n"
                + "bus EngineRunning false\nbus IgnitionKey -1\nwait 0.1\nshow\n");

            Assert.Equal(new[]
            {
                "PPLightsHandler: off off off off off off off off",
                "PPLightsHandler: on on on on on on on on",
                "PPLightsHandler: on off off off off off on off",
                "PPLightsHandler: on off on on on on off on",
                "PPLightsHandler: off off off off off off off off",
            }, Panels(output));
        }

        [Fact]
        public void TheRetarderShowsItsLevelAndTorqueWithTheEngineRunningOrAtContact()
        {
            // Stopping the engine while IgnitionKey stays 1 darkens the retarder. Moving the key
            // from 1 to 0 brings back level 3, not the self-test "5" that the first test gets when
            // the key comes up from -1.
            string output = HostScript.Run(Retarders + "start\n" + KeyOn
                + "bus Retarder 3\nbus RetarderTorque 1\ntelemetry Retarder 3\ntelemetry RetarderTorque 1\nwait 0.1\nshow\n"
                + "bus EngineRunning false\ntelemetry MotorStatus 0\nwait 0.1\nshow\n"
                + "bus IgnitionKey 0\ntelemetry IgnitionKey 0\nwait 0.1\nshow\n" + KeyOff + "wait 0.1\nshow\n");

            string[] on = { "HCOM_Retarder: on [on, on, on, off, off] \"3\" on", "HCOM_PI_Retarder: on [on, on, on, off, off] \"3\" on" };
            string[] off = { "HCOM_Retarder: off [off, off, off, off, off] \"0\" off off", "HCOM_PI_Retarder: off [off, off, off, off, off] \"0\" off off" };
            Assert.Equal(on.Concat(off).Concat(on).Concat(off), Panels(output));
        }

        [Fact]
        public void TheWiperTelltaleFollowsWipersWhileTheKeyIsOn()
        {
            // With no waits, each show must already reflect the Wipers value set just before it.
            // The telltale is off while the key is unset or off, whatever Wipers holds.
            string output = HostScript.Run("widget HCOM_AbsAsrOthers HDES_TP_AbsAsrOthers\nstart\nbus Wipers true\nshow\n"
                + "bus EngineRunning true\nbus IgnitionKey 1\nshow\nbus Wipers false\nshow\nbus Wipers true\nshow\n"
                + "bus EngineRunning false\nbus IgnitionKey -1\nshow\n");

            Assert.Equal(new[]
            {
                "HCOM_AbsAsrOthers: off", "HCOM_AbsAsrOthers: on", "HCOM_AbsAsrOthers: off", "HCOM_AbsAsrOthers: on", "HCOM_AbsAsrOthers: off",
            }, Panels(output));
        }

        [Fact]
        public void TheSelfTestForcesAllOnThenAllOffThenShowsTheRealValuesAfter2s()
        {
            // At 1.9 s after the key reaches 0, the panel is still in its self-test and lights
            // WheelBL, WheelBR, Transfer2H, Block1 and Differential. At 2.1 s it shows the real
            // state, where only Block1 and Differential remain for the differential lock.
            string output = HostScript.Run(Indicators + "start\nbus DifferentialLock true\ntelemetry DifferentialLock 1\nwait 0.1\n"
                + "bus IgnitionKey 0\ntelemetry IgnitionKey 0\nwait 1.9\nshow\nwait 0.2\nshow\n");

            Assert.Equal(new[]
            {
                "HCOM_PP_IndicatorsHandler: off off on on on off off on off on",
                "HCOM_PI_PP_IndicatorsHandler: off off on on on off off on off on",
                "HCOM_PP_IndicatorsHandler: off off off off off off off on off on",
                "HCOM_PI_PP_IndicatorsHandler: off off off off off off off on off on",
            }, Panels(output));
        }

        [Fact]
        public void KeyOffDuringTheSelfTestTurnsAllOffAndEndsIt()
        {
            // The key drops to -1 one second into the self-test, and the show 2 s later has both
            // widgets dark. KeyOn then lights BeamLights and retarder level 2 at once. The lights
            // widget got only a bus value, and the PI retarder only a telemetry one.
            string output = HostScript.Run("widget PPLightsHandler HDES_PP_Lights\nwidget HCOM_PI_Retarder HDES_TP_Retarder\nstart\n"
                + "bus BeamLights true\ntelemetry Retarder 2\nwait 0.1\nbus IgnitionKey 0\ntelemetry IgnitionKey 0\nwait 1\n"
                + "bus IgnitionKey -1\ntelemetry IgnitionKey -1\nwait 2\nshow\n" + KeyOn + "wait 0.1\nshow\n");

            Assert.Equal(new[]
            {
                "PPLightsHandler: off off off off off off off off",
                "HCOM_PI_Retarder: off [off, off, off, off, off] \"0\" off off",
                "PPLightsHandler: on off off off off off off off",
                "HCOM_PI_Retarder: on [on, on, off, off, off] \"2\" off",
            }, Panels(output));
        }

        [Theory]
        [InlineData("TwoH", 0, "off off on on on off off off off off")]
        [InlineData("FourH", 1, "on on on on off on off off off off")]
        [InlineData("FourL", 2, "on on on on off off on off on off")]
        public void TheTransferBlinkEndsLitInItsState(string state, int telemetry, string lit)
        {
            // After 4.5 s the blink has ended and the chosen state stays lit. TwoH leaves WheelBL,
            // WheelBR and Transfer2H; FourH leaves every wheel and Transfer4H; FourL leaves every
            // wheel, Transfer4L and Block2.
            string output = HostScript.Run(Indicators + "start\n" + KeyOn + "wait 0.1\n"
                + "bus Transfer " + state + "\ntelemetry Transfer " + telemetry + "\nwait 4.5\nshow\n");

            Assert.Equal(new[] { "HCOM_PP_IndicatorsHandler: " + lit, "HCOM_PI_PP_IndicatorsHandler: " + lit }, Panels(output));
        }

        /// <summary>Each widget that `show` printed, on one line: its name and the values of its fields.</summary>
        internal static List<string> Panels(string output)
        {
            var panels = new List<string>();
            // RemoveEmptyEntries drops the empty piece after the final newline and any blank
            // lines.
            foreach (string line in output.Split('\n', System.StringSplitOptions.RemoveEmptyEntries))
            {
                // A line indented by two spaces holds one field of the panel above it, and only
                // the text after its first ": " is kept, so "  RetarderTorque: on" appends " on".
                // With no ": ", IndexOf gives -1 and Substring(1) keeps the line from its second
                // character. An indented line before any panel starts a panel of its own.
                if (line.StartsWith("  ") && panels.Count > 0)
                    panels[panels.Count - 1] += " " + line.Substring(line.IndexOf(": ") + 2);
                else
                    panels.Add(line);
            }
            return panels;
        }
    }
}

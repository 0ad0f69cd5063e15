/*
 * Drives the replay bar through the host script and compares each shown panel's slider value, play
 * and pause button states and "elapsed / total" text, then checks the minutes-and-seconds
 * formatter directly.
 */
using TellaDor.Services;
using Xunit;

namespace HudTests
{
    // The host's recording lasts 90 s. A shown HDES_Replay: slider, playButton, pauseButton, replayTime.
    public class ReplayTests
    {
        [Fact]
        public void TheReplayBarPlaysPausesRewindsAndStopsAtTheEnd()
        {
            // Worked: 0.5 of the 90 s recording is 45 s, and 1.5 s of play reaches 46. The 2 s
            // after clicking the slider leave the fifth panel at only about 47 s, though the
            // buttons still show playing. From 0.95 (85.5 s), 5 s of play stops at 90 s with the
            // buttons back in the paused state.
            string output = HostScript.Run("widget HCOM_Replay HDES_Replay\nstart\nshow\n"
                + "slide slider 0.5\nshow\n"
                + "click playButton\nwait 1.5\nshow\n"
                + "click pauseButton\nwait 1\nshow\n"
                + "click playButton\nwait 1.5\nclick slider\nwait 2\nshow\n"
                + "slide slider 0.95\nclick playButton\nwait 5\nshow\n");

            Assert.Equal(new[]
            {
                "HCOM_Replay: 0 active inactive \"00:00 / 01:30\"",
                "HCOM_Replay: 0.5 active inactive \"00:45 / 01:30\"",
                "HCOM_Replay: 0.51 inactive active \"00:46 / 01:30\"",
                "HCOM_Replay: 0.51 active inactive \"00:46 / 01:30\"",
                "HCOM_Replay: 0.53 inactive active \"00:47 / 01:30\"",
                "HCOM_Replay: 1 active inactive \"01:30 / 01:30\"",
            }, TelltaleTests.Panels(output));
        }

        [Theory]
        [InlineData(0f, "00:00")]
        [InlineData(59.9f, "00:59")]
        [InlineData(754f, "12:34")]
        public void TimeUtilsWritesMinutesAndSeconds(float seconds, string text)
        {
            // Seconds are cut, not rounded: 59.9 gives "00:59", and 754 is 12 × 60 + 34.
            Assert.Equal(text, TimeUtils.GetTimeAsMMSString(seconds));
        }
    }
}

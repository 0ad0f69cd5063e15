/*
 * Checks the needle handler's clamping, value-to-angle mapping and angle folding, then its
 * frame-by-frame rotation, all against one needle whose 10..50 value range runs from 30 down to
 * -150 degrees. The last test drives the rotation enumerator one frame per MoveNext and reads the
 * pivot's angle back through KeepAngleInBounds.
 */
using TellaDor.HUD;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace HudTests
{
    public class NeedleHandlerTests
    {
        private static readonly NeedleHandler Handler = new NeedleHandler(5f, (TellaDor.Services.IDataBusService)null, null);

        /// <summary>
        /// A fresh needle on each call, so the pivot the rotation test attaches never reaches
        /// another test.
        /// </summary>
        private static AbstractHComponentDescriptor.Needle Needle()
        {
            return new AbstractHComponentDescriptor.Needle { MinValue = 10f, MaxValue = 50f, MinAngle = 30f, MaxAngle = -150f };
        }

        [Theory]
        [InlineData(5f, 10f)]
        [InlineData(30f, 30f)]
        [InlineData(70f, 50f)]
        public void TheValueIsClampedToTheNeedleRange(float value, float expected)
        {
            // Worked: 5 is below MinValue so 10 comes back, 70 is above MaxValue so 50 comes back,
            // and 30 lies inside and passes unchanged.
            Assert.Equal(expected, Handler.CalculateNeedleValue(Needle(), () => value));
        }

        [Theory]
        [InlineData(10f, 30f)]
        [InlineData(30f, -60f)]
        [InlineData(50f, -150f)]
        public void TheValueRangeMapsLinearlyOntoTheAngles(float value, float expected)
        {
            // Worked: 30 sits halfway through 10..50, so the angle is 30 + 0.5 × (-150 - 30) =
            // -60; the two ends give the two angles.
            Assert.Equal(expected, Handler.CalculateRotation(Needle(), value), 3);
        }

        [Theory]
        [InlineData(350f, -10f)]
        [InlineData(190f, -170f)]
        [InlineData(-190f, 170f)]
        [InlineData(370f, 10f)]
        [InlineData(-90f, -90f)]
        public void AnglesAcrossTheSeamComeBackIntoMinus180To180(float angle, float expected)
        {
            // Each result is the input moved by a whole 360 into -180..180: 350 gives -10, -190
            // gives 170 and 370 gives 10, while -90 is already inside.
            Assert.Equal(expected, Handler.KeepAngleInBounds(angle), 3);
        }

        [Fact]
        public void ANeedleTurnsTheShortWayAcrossTheSeamReachesItsAngleAndStops()
        {
            PlayerLoop.Reset();
            PlayerLoop.Frame(1f / 60f);
            var needle = Needle();
            needle.Pivot = new GameObject("Pivot").AddComponent<Image>().transform;
            // Raw 350 is -10 in bounds; the target for 30 is -60, which is 50 degrees down one way
            // and 310 degrees the other way round.
            needle.Pivot.localEulerAngles = new Vector3(0f, 0f, 350f);
            var rotation = Handler.SimulatedRotation(needle, () => 30f);

            Assert.True(rotation.MoveNext());
            Assert.True(rotation.MoveNext());
            // After two steps the angle is about -14.167, below -10, so the needle went down
            // toward -60 and not up through 180.
            Assert.Equal(-14.167f, Handler.KeepAngleInBounds(needle.Pivot.localEulerAngles.z), 2);

            int frames = 0;
            // The 600-frame cap stops the loop if the enumerator never ends, and InRange then
            // fails instead of the test hanging.
            while (rotation.MoveNext() && frames < 600)
                frames++;
            Assert.InRange(frames, 1, 599);
            float reached = Handler.KeepAngleInBounds(needle.Pivot.localEulerAngles.z);
            Assert.InRange(reached, -60.1f, -59.9f);
            // Once finished, the enumerator stays done and a further step leaves the angle where
            // it was.
            Assert.False(rotation.MoveNext());
            Assert.Equal(reached, Handler.KeepAngleInBounds(needle.Pivot.localEulerAngles.z));
        }
    }
}

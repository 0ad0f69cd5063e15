/*
 * Checks that CoroutineService resumes a coroutine that yields a one-second wait only after a full
 * second of 1/60 s frames, and that stopping one owner's coroutines leaves another owner's
 * running.
 */
using System.Collections.Generic;
using TellaDor.Services;
using UnityEngine;
using Xunit;

namespace HudTests
{
    public class CoroutineServiceTests
    {
        [Fact]
        public void ACoroutineWaitingOneSecondResumesAfterOneSecondOfFramesUntilItsOwnerIsStopped()
        {
            PlayerLoop.Reset();
            var service = new GameObject("Services").AddComponent<CoroutineService>();
            object stoppedOwner = new object();
            object otherOwner = new object();
            var steps = new List<string>();
            service.StartCoroutine(stoppedOwner, EverySecond("stopped", steps));
            service.StartCoroutine(otherOwner, EverySecond("other", steps));

            // After 59 frames only the first step of each coroutine has run; the 60th frame
            // completes the second and runs both next steps.
            Frames(59);
            Assert.Equal(new[] { "stopped", "other" }, steps);
            Frames(1);
            Assert.Equal(new[] { "stopped", "other", "stopped", "other" }, steps);

            // Only the stopped owner's coroutine ends; the other still adds one step during the
            // next 60 frames.
            service.StopAllCoroutines(stoppedOwner);
            Frames(60);
            Assert.Equal(new[] { "stopped", "other", "stopped", "other", "other" }, steps);
        }

        private static IEnumerator<float> EverySecond(string name, List<string> steps)
        {
            while (true)
            {
                steps.Add(name);
                yield return CoroutineUtils.WaitForSeconds(1f);
            }
        }

        private static void Frames(int count)
        {
            for (int frame = 0; frame < count; frame++)
                PlayerLoop.Frame(1f / 60f);
        }
    }
}

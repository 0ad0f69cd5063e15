// Stand-in for UnityEngine.Coroutine (Unity engine; not this program's code).
using System.Collections;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        private readonly IEnumerator routine;
        private int resumeFrame;
        private double resumeTime;

        internal bool finished;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool IsDue
        {
            get { return PlayerLoop.frameCount >= resumeFrame && Time.exactTime >= resumeTime; }
        }

        // Runs the routine to its next yield; false when it has ended.
        internal bool Step()
        {
            bool running;
            try
            {
                running = routine.MoveNext();
            }
            catch
            {
                finished = true;
                throw;
            }
            if (!running)
            {
                finished = true;
                return false;
            }

            resumeFrame = PlayerLoop.frameCount + 1;
            resumeTime = double.NegativeInfinity;
            // Any yielded value other than WaitForSeconds waits one frame in this stub; Unity
            // waits for a yielded Coroutine to finish.
            WaitForSeconds wait = routine.Current as WaitForSeconds;
            if (wait != null)
            {
                resumeTime = Time.exactTime + wait.seconds;
            }
            return true;
        }
    }
}

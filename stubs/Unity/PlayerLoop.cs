// Stand-in for the frame that the Unity engine runs (Unity engine; not this program's code).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static int frameCount;

        /// <summary>
        /// Only Start and Update are sent before coroutines step, unlike Unity, whose frame also
        /// sends FixedUpdate, LateUpdate and other messages.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            frameCount++;
            Time.deltaTime = deltaTime;
            Time.exactTime += deltaTime;

            List<Behaviour> toStart = new List<Behaviour>();
            foreach (Behaviour behaviour in LiveBehaviours())
            {
                if (!behaviour.started)
                {
                    toStart.Add(behaviour);
                }
            }
            foreach (Behaviour behaviour in toStart)
            {
                if (IsRunning(behaviour) && !behaviour.started)
                {
                    behaviour.started = true;
                    Messages.Send(behaviour, "Start");
                }
            }

            List<Behaviour> toUpdate = new List<Behaviour>();
            foreach (Behaviour behaviour in LiveBehaviours())
            {
                if (behaviour.started)
                {
                    toUpdate.Add(behaviour);
                }
            }
            foreach (Behaviour behaviour in toUpdate)
            {
                if (IsRunning(behaviour))
                {
                    Messages.Send(behaviour, "Update");
                }
            }

            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (coroutine.finished)
                {
                    continue;
                }
                if (coroutine.owner.destroyed)
                {
                    coroutine.finished = true;
                    continue;
                }
                // A coroutine on an inactive object is kept and resumes once the object is active
                // again, unlike Unity, which stops a GameObject's coroutines when it is
                // deactivated.
                if (coroutine.owner.gameObject.activeInHierarchy && coroutine.IsDue)
                {
                    coroutine.Step();
                }
            }
            coroutines.RemoveAll(c => c.finished);
        }

        public static void Reset()
        {
            foreach (GameObject go in GameObject.live.ToArray())
            {
                go.MarkDestroyed();
            }
            GameObject.live.Clear();
            coroutines.Clear();
            frameCount = 0;
            Time.exactTime = 0;
            Time.deltaTime = 0f;
        }

        // Enabled behaviours of live objects active in hierarchy.
        private static List<Behaviour> LiveBehaviours()
        {
            List<Behaviour> behaviours = new List<Behaviour>();
            foreach (GameObject go in GameObject.live.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component component in go.components)
                {
                    Behaviour behaviour = component as Behaviour;
                    if ((object)behaviour != null && !behaviour.destroyed && behaviour.enabled)
                    {
                        behaviours.Add(behaviour);
                    }
                }
            }
            return behaviours;
        }

        private static bool IsRunning(Behaviour behaviour)
        {
            return !behaviour.destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
        }
    }
}

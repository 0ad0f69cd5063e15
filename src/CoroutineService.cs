/*
 * Keeps each started routine in a list with its owner. StartCoroutine runs the first step at once,
 * Update steps every routine that is due, and a routine leaves the list when its enumerator ends
 * or its owner stops it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// Runs coroutines of IEnumerator&lt;float&gt;: each yielded float is the Time.time to resume at.
    /// A routine runs at most once a frame, so yielding the current time resumes it next frame.
    /// </summary>
    public class CoroutineService : MonoBehaviour, ICoroutineService
    {
        private class Routine
        {
            public object Owner;
            public IEnumerator<float> Enumerator;
            public float ResumeAt;
            public float LastRun;
        }

        private readonly List<Routine> _routines = new List<Routine>();

        public IEnumerator<float> StartCoroutine(object owner, IEnumerator<float> routine)
        {
            var entry = new Routine { Owner = owner, Enumerator = routine };
            _routines.Add(entry);
            Resume(entry);
            return routine;
        }

        public void StopCoroutine(object owner, IEnumerator<float> routine)
        {
            // Owner and enumerator are matched by reference.
            _routines.RemoveAll(r => r.Owner == owner && r.Enumerator == routine);
        }

        public void StopAllCoroutines(object owner)
        {
            _routines.RemoveAll(r => r.Owner == owner);
        }

        private void Update()
        {
            // Iterates a copy because a step can start or stop routines; the Contains check skips
            // entries that were stopped earlier in the same pass.
            foreach (var entry in _routines.ToArray())
            {
                // LastRun < Time.time keeps a routine that was started or already stepped this
                // frame from stepping again in the same frame.
                if (_routines.Contains(entry) && entry.LastRun < Time.time && entry.ResumeAt <= Time.time)
                    Resume(entry);
            }
        }

        private void Resume(Routine entry)
        {
            entry.LastRun = Time.time;
            if (entry.Enumerator.MoveNext())
                entry.ResumeAt = entry.Enumerator.Current;
            else
                _routines.Remove(entry);
        }
    }
}

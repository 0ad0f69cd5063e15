// Stand-in for the simulator's scene replay (the recording of the scene; not this program's code): a recording of a given
// length in seconds that plays in real time.
using System;
using TellaDor.Services;
using UnityEngine;

namespace SceneReplay
{
    public class SceneReplayService : MonoBehaviour, ISceneReplayService
    {
        public event ReplayProgress OnReplayProgress;

        // Kept in double, as Time is, so that frames of 1/60 s add up to whole seconds without drift.
        private double _replayTime;

        public bool IsPlaying { get; private set; }
        public float CurrentReplayTime { get { return (float)_replayTime; } }
        public float LastReplayTime { get; set; }

        public float CurrentReplayNormalized
        {
            get { return LastReplayTime > 0f ? CurrentReplayTime / LastReplayTime : 0f; }
        }

        public void StartReplay(float normalizedStart)
        {
            RewindToIndex(normalizedStart);
            IsPlaying = true;
        }

        public void PauseReplay()
        {
            IsPlaying = false;
        }

        public void StopReplay()
        {
            IsPlaying = false;
        }

        public void RewindToIndex(float normalized)
        {
            _replayTime = GetRealTimeCurrentPositionSlider(normalized);
        }

        public float GetRealTimeCurrentPositionSlider(float normalized)
        {
            return Mathf.Clamp(normalized, 0f, 1f) * LastReplayTime;
        }

        private void Update()
        {
            if (!IsPlaying) return;

            _replayTime = Math.Min(_replayTime + Time.deltaTime, LastReplayTime);
            if (_replayTime >= LastReplayTime)
            {
                IsPlaying = false;
                OnReplayProgress?.Invoke(1f);
            }
        }
    }
}

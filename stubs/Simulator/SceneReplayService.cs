// Stand-in for the simulator's scene replay (the recording of the scene; not this program's code): a recording of a given
// length in seconds that plays in real time.
using TellaDor.Services;
using UnityEngine;

namespace SceneReplay
{
    public class SceneReplayService : MonoBehaviour, ISceneReplayService
    {
        public event ReplayProgress OnReplayProgress;

        public bool IsPlaying { get; private set; }
        public float CurrentReplayTime { get; private set; }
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
            CurrentReplayTime = GetRealTimeCurrentPositionSlider(normalized);
        }

        public float GetRealTimeCurrentPositionSlider(float normalized)
        {
            return Mathf.Clamp(normalized, 0f, 1f) * LastReplayTime;
        }

        private void Update()
        {
            if (!IsPlaying) return;

            CurrentReplayTime = Mathf.Clamp(CurrentReplayTime + Time.deltaTime, 0f, LastReplayTime);
            if (CurrentReplayTime >= LastReplayTime)
            {
                IsPlaying = false;
                OnReplayProgress?.Invoke(1f);
            }
        }
    }
}

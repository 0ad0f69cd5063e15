/*
 * Replay control: start from a normalized position, pause, stop or rewind to a normalized point,
 * and read current and last replay times; OnReplayProgress delivers a replay index.
 */
namespace TellaDor.Services
{
    public delegate void ReplayProgress(float replayIndex);

    public interface ISceneReplayService
    {
        event ReplayProgress OnReplayProgress;

        bool IsPlaying { get; }

        float CurrentReplayTime { get; }

        float CurrentReplayNormalized { get; }

        float LastReplayTime { get; }

        void StartReplay(float normalizedStart);

        void PauseReplay();

        void StopReplay();

        void RewindToIndex(float normalized);

        float GetRealTimeCurrentPositionSlider(float normalized);
    }
}

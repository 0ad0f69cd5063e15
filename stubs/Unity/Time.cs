// Stand-in for UnityEngine.Time (Unity engine; not this program's code).
namespace UnityEngine
{
    public static class Time
    {
        // Kept in double so that frames of 1/60 s add up to whole seconds without drift.
        internal static double exactTime;

        public static float deltaTime { get; internal set; }

        public static float time
        {
            get { return (float)exactTime; }
            internal set { exactTime = value; }
        }
    }
}

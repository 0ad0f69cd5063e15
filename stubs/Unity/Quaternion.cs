// Stand-in for UnityEngine.Quaternion (Unity engine; not this program's code). It simply holds euler angles.
namespace UnityEngine
{
    public struct Quaternion
    {
        private Vector3 euler;

        public static Quaternion Euler(Vector3 euler)
        {
            Quaternion rotation = new Quaternion();
            rotation.euler = euler;
            return rotation;
        }

        public Vector3 eulerAngles
        {
            get { return NormalizeAngles(euler); }
        }

        // Each angle into [0, 360), as Unity reports them.
        internal static Vector3 NormalizeAngles(Vector3 angles)
        {
            return new Vector3(NormalizeAngle(angles.x), NormalizeAngle(angles.y), NormalizeAngle(angles.z));
        }

        private static float NormalizeAngle(float angle)
        {
            float result = angle % 360f;
            if (result < 0f)
            {
                result += 360f;
            }
            if (result >= 360f)
            {
                result = 0f;
            }
            return result;
        }
    }
}

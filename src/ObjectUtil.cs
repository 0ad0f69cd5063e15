namespace TellaDor.HUD
{
    public static class ObjectUtil
    {
        /// <summary>True for null, and for a Unity object that has been destroyed.</summary>
        public static bool IsNull(this object obj)
        {
            // A destroyed Unity object is not null to C#, but it is false to Unity's bool
            // operator.
            return obj is UnityEngine.Object unityObject ? !unityObject : obj == null;
        }

        public static bool IsNotNull(this object obj)
        {
            return !IsNull(obj);
        }
    }
}

using System;
using System.Globalization;

namespace TellaDor.Services
{
    /// <summary>Converts a stored value to the type a reader asks for (a float flag is true when not zero).</summary>
    public static class ValueConverter
    {
        public static T To<T>(object value)
        {
            if (value is T same)
                return same;
            Type type = typeof(T);
            if (type == typeof(bool) && !(value is bool))
                return (T)(object)(Convert.ToSingle(value, CultureInfo.InvariantCulture) != 0f);
            if (type.IsEnum)
                return (T)Enum.ToObject(type, Convert.ToInt32(value, CultureInfo.InvariantCulture));
            if (type == typeof(int) && (value is float || value is double))
                return (T)(object)(int)Convert.ToDouble(value, CultureInfo.InvariantCulture);
            return (T)Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}

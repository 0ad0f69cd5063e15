/*
 * Formats seconds as minutes:seconds after truncation, so 125.9 gives 02:05.
 */
namespace TellaDor.Services
{
    public static class TimeUtils
    {
        public static string GetTimeAsMMSString(float seconds)
        {
            int total = (int)seconds;
            return string.Format("{0:00}:{1:00}", total / 60, total % 60);
        }
    }
}

/*
 * A service holding only an enum that names the speedometer and tachometer targets.
 */
namespace TellaDor.Services
{
    public class DriverTargetService : IDriverTargetService
    {
        public enum TargetKey
        {
            Speedometer,
            Tachometer
        }
    }
}

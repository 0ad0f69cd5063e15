/*
 * Looks up a typed configuration value by string key, in try-pattern style.
 */
namespace TellaDor.Configuration
{
    public interface IConfiguration
    {
        bool TryGetValue<T>(string key, out T value);
    }
}

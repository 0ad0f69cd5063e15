/*
 * Marker interface with no members, implemented by HScreen and passed to each component.
 */
namespace TellaDor.HUD
{
    public interface IHScreen
    {
    }
}

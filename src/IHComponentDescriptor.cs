/*
 * Marker interface with no members, which HScreen fetches from each component's object.
 */
namespace TellaDor.HUD
{
    public interface IHComponentDescriptor
    {
    }
}

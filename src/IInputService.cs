/*
 * Service interface that declares no members.
 */
namespace TellaDor.Services
{
    public interface IInputService
    {
    }
}

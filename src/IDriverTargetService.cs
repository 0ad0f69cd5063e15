/*
 * Service interface with no members; dashboard handlers receive it by injection and pass it on.
 */
namespace TellaDor.Services
{
    public interface IDriverTargetService
    {
    }
}

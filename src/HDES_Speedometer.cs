/*
 * Speedometer descriptor; it adds nothing to the shared dashboard needle fields.
 */
namespace TellaDor.HUD
{
    public class HDES_Speedometer : HDES_Dashboard
    {
    }
}

/*
 * Descriptor that holds the image row of an engine-heating gauge drawn with images.
 */
namespace TellaDor.HUD
{
    public class HDES_GP_EngineHeatingByImage : AbstractHComponentDescriptor
    {
        public ImageGroup engineHeatingImages;
    }
}

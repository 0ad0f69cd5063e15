/*
 * Descriptor that holds the image row of a fuel gauge drawn with images.
 */
namespace TellaDor.HUD
{
    public class HDES_GP_GasolineByImage : AbstractHComponentDescriptor
    {
        public ImageGroup gasolineImages;
    }
}

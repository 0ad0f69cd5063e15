// Stand-in for UnityEngine.UI.Image (Unity UI; not this program's code).
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        public float fillAmount { get; set; } = 1f;
    }
}

// Stand-in for UnityEngine.UI.Graphic (Unity UI; not this program's code).
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }
}

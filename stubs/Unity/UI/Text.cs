// Stand-in for UnityEngine.UI.Text (Unity UI; not this program's code).
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }
}

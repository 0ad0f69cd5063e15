// Stand-in for UnityEngine.YieldInstruction (Unity engine; not this program's code).
namespace UnityEngine
{
    public class YieldInstruction
    {
    }
}

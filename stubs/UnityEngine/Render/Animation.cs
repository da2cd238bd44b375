// Stand-in for Unity's legacy Animation component (a type that holds nothing here).
namespace UnityEngine
{
    public class Animation : Behaviour
    {
    }
}

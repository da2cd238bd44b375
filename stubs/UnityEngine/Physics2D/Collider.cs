// Stand-in for Unity's 3D UnityEngine.Collider (only named as a type; no 3D physics).
namespace UnityEngine
{
    public class Collider : Component
    {
    }
}

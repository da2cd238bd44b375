// Stand-in for Unity's UnityEngine.SceneManagement.Scene (a loaded scene, known by name) and LoadSceneMode.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal readonly SceneData data;

        internal Scene(SceneData data)
        {
            this.data = data;
        }

        public string name => data?.name;
    }

    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }
}

// Stand-in for Unity's UnityEngine.ISerializationCallbackReceiver (JsonUtility.ToJson calls OnBeforeSerialize).
namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();

        void OnAfterDeserialize();
    }
}

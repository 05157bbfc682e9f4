// Stand-in for UnityEngine.ISerializationCallbackReceiver (engine serialization): hooks around saving and loading an object.
namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();

        void OnAfterDeserialize();
    }
}

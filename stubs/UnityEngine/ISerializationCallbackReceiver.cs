// Stand-in for UnityEngine's ISerializationCallbackReceiver: hooks around serialization; Instantiate calls them around its copy.
namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();

        void OnAfterDeserialize();
    }
}

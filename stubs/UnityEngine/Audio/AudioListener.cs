// Stand-in for UnityEngine.AudioListener (engine audio): the ears of the scene; nothing is heard.
namespace UnityEngine
{
    public sealed class AudioListener : AudioBehaviour
    {
    }
}

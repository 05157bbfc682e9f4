// Stand-in for UnityEngine.AudioBehaviour (engine audio): base of the audio components.
namespace UnityEngine
{
    public class AudioBehaviour : Behaviour
    {
    }
}

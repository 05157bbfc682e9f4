// Stand-in for UnityEngine.EventSystems.UIBehaviour (engine UI): base of the UI components.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }
}

// Stand-in for UnityEngine.Events.UnityAction (engine events): a plain callback; present so the namespace exists.
namespace UnityEngine.Events
{
    public delegate void UnityAction();
}

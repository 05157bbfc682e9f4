// Stand-in for InControl.BindingSource (the base of an action's bindings).
namespace InControl
{
    public abstract class BindingSource
    {
        public abstract BindingSourceType BindingSourceType { get; }

        internal abstract float GetValue(InputDevice device);
    }
}

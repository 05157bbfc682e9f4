// Stand-in for InControl.BindingSourceType (what kind of input a binding reads).
namespace InControl
{
    public enum BindingSourceType
    {
        DeviceBindingSource,
        KeyBindingSource
    }
}

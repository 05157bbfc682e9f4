// Stand-in for InControl.InputControlSource (where a device profile reads one control from).
namespace InControl
{
    public interface InputControlSource
    {
        float GetValue(InputDevice inputDevice);

        bool GetState(InputDevice inputDevice);
    }
}

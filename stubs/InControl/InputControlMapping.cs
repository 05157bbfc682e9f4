// Stand-in for InControl.InputControlMapping (one entry of a device profile: source to target control).
namespace InControl
{
    public class InputControlMapping
    {
        public string Handle;
        public InputControlType Target;
        public InputControlSource Source;
        public bool Raw;
    }
}

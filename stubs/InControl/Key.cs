// Stand-in for InControl.Key (keyboard keys a binding can name).
namespace InControl
{
    public enum Key
    {
        LeftArrow,
        UpArrow,
        RightArrow,
        DownArrow,
        Space,
        Return,
        Backspace,
        Equals,
        Minus,
        PadPlus,
        PadMinus,
        T,
        F1
    }
}

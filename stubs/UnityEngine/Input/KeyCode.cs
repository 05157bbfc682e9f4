// Stand-in for UnityEngine.KeyCode (engine input): the keys the game names, with the engine's values.
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Escape = 27,
        Space = 32,
        A = 97,
        B = 98,
        C = 99,
        D = 100,
        LeftControl = 306
    }
}

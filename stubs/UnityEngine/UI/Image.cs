// Stand-in for UnityEngine.UI.Image (engine UI): a UI picture; only its colour and material are used.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
    }
}

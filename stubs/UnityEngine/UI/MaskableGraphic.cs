// Stand-in for UnityEngine.UI.MaskableGraphic (engine UI): a graphic that masks could clip.
namespace UnityEngine.UI
{
    public abstract class MaskableGraphic : Graphic
    {
    }
}

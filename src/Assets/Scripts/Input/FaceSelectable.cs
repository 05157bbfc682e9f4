using System;

namespace Assets.Scripts.Input
{
    /// <summary>
    /// Pairs a face of a floating holdable with the selectable that takes the selection when that
    /// face is turned toward the player.
    /// </summary>
    [Serializable]
    public class FaceSelectable
    {
        public FaceEnum Face;
        public Selectable Selectable;
    }
}

/// <summary>
/// The engine layers the game's code names. Selectable areas sit on the crosshair layer, which the
/// gaze, touch and mouse rays and the motion-control hands query.
/// </summary>
public static class Layers
{
    /// <summary>
    /// Layers that colliders are put on for physics queries.
    /// </summary>
    public enum ColliderLayers
    {
        FloatingHoldable = 11
    }

    /// <summary>
    /// Layers of the player's rig.
    /// </summary>
    public static class Rig
    {
        public enum Layer
        {
            Crosshair = 11,
            HeldBomb = 12
        }
    }
}

namespace Assets.Scripts.Input
{
    /// <summary>
    /// The side of a floating holdable that faces the player.
    /// </summary>
    public enum FaceEnum
    {
        Front,
        Rear
    }
}

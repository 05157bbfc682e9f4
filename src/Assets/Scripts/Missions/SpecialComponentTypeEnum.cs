namespace Assets.Scripts.Missions
{
    /// <summary>
    /// A component pool that draws from a whole group of modules instead of a fixed list. None
    /// means the pool uses its own ComponentTypes and ModTypes.
    /// </summary>
    public enum SpecialComponentTypeEnum
    {
        None,
        ALL_SOLVABLE,
        ALL_NEEDY
    }
}

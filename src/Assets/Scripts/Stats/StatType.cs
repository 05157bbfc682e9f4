namespace Assets.Scripts.Stats
{
    /// <summary>
    /// Kind of value a stat holds.
    /// </summary>
    public enum StatType
    {
        IntValue
    }
}

namespace Assets.Scripts.Rules
{
    /// <summary>
    /// Base of the rule sets that RuleManager hands out, one per module kind.
    /// </summary>
    public abstract class AbstractRuleSet
    {
    }
}

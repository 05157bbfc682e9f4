// Stand-in for UnityEngine.LightProbes (engine rendering): baked light probe data (an asset, never read here).
namespace UnityEngine
{
    public sealed class LightProbes : Object
    {
    }
}

// Stand-in for AssetBundles (asset bundle manager plug-in), whose namespace the game imports but whose types it does not use: the manager component.
using UnityEngine;

namespace AssetBundles
{
    public class AssetBundleManager : MonoBehaviour
    {
    }
}

// Stand-in for I2.Loc.LanguageSource (I2 Localization plug-in): the component that holds a LanguageSourceData.
using UnityEngine;

namespace I2.Loc
{
    public class LanguageSource : MonoBehaviour
    {
        public LanguageSourceData mSource = new LanguageSourceData();
    }
}

// Stand-in for I2.Loc.ILocalizeTargetDescriptor (I2 Localization plug-in): a registered kind of target, tried by Priority.
using UnityEngine;

namespace I2.Loc
{
    public abstract class ILocalizeTargetDescriptor
    {
        public string Name;
        public int Priority;

        internal abstract bool CanLocalize(Component cmp);

        internal abstract ILocalizeTarget CreateTarget(Component cmp);
    }
}

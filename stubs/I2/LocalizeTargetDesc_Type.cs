// Stand-in for I2.Loc.LocalizeTargetDesc_Type<T, G> (I2 Localization plug-in): target G for components of type T.
using System;
using UnityEngine;

namespace I2.Loc
{
    public class LocalizeTargetDesc_Type<T, G> : ILocalizeTargetDescriptor where T : UnityEngine.Object where G : LocalizeTarget<T>
    {
        internal override bool CanLocalize(Component cmp)
        {
            return cmp is T;
        }

        internal override ILocalizeTarget CreateTarget(Component cmp)
        {
            G target = Activator.CreateInstance<G>();
            target.mTarget = cmp as T;
            return target;
        }
    }
}

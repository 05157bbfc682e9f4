// Stand-in for I2.Loc.LocalizeTarget<T> (I2 Localization plug-in): a target bound to one component of type T.
namespace I2.Loc
{
    public abstract class LocalizeTarget<T> : ILocalizeTarget where T : UnityEngine.Object
    {
        public T mTarget;
    }
}

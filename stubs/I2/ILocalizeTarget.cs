// Stand-in for I2.Loc.ILocalizeTarget (I2 Localization plug-in): what a Localize component writes its translation into.
namespace I2.Loc
{
    public abstract class ILocalizeTarget
    {
        public abstract eTermType GetPrimaryTermType(Localize cmp);

        public abstract eTermType GetSecondaryTermType(Localize cmp);

        public abstract bool CanUseSecondaryTerm();

        public abstract bool AllowMainTermToBeRTL();

        public abstract bool AllowSecondTermToBeRTL();

        public abstract void GetFinalTerms(Localize cmp, string Main, string Secondary, out string primaryTerm, out string secondaryTerm);

        public abstract void DoLocalize(Localize cmp, string mainTranslation, string secondaryTranslation);
    }
}

// Stand-in for I2's built-in text targets (TextMesh, TextMeshPro, UI Text): any component with a settable string "text".
using System.Reflection;
using UnityEngine;

namespace I2.Loc
{
    internal sealed class TextTargetDescriptor : ILocalizeTargetDescriptor
    {
        public TextTargetDescriptor()
        {
            Name = "Text";
            Priority = 100;
        }

        /// <summary>
        /// Any component with a public read-write string text property qualifies, whereas I2 has
        /// one target class per supported text component type.
        /// </summary>
        internal static PropertyInfo TextProperty(Component cmp)
        {
            PropertyInfo property = cmp.GetType().GetProperty("text", BindingFlags.Public | BindingFlags.Instance);
            return property != null && property.PropertyType == typeof(string) && property.CanRead && property.CanWrite ? property : null;
        }

        internal override bool CanLocalize(Component cmp)
        {
            return TextProperty(cmp) != null;
        }

        internal override ILocalizeTarget CreateTarget(Component cmp)
        {
            return new TextTarget(cmp, TextProperty(cmp));
        }
    }

    internal sealed class TextTarget : ILocalizeTarget
    {
        private readonly Component target;
        private readonly PropertyInfo property;

        public TextTarget(Component target, PropertyInfo property)
        {
            this.target = target;
            this.property = property;
        }

        public override eTermType GetPrimaryTermType(Localize cmp)
        {
            return eTermType.Text;
        }

        public override eTermType GetSecondaryTermType(Localize cmp)
        {
            return eTermType.Text;
        }

        /// <summary>
        /// I2's own text targets return true here and use the font as the secondary term.
        /// </summary>
        public override bool CanUseSecondaryTerm()
        {
            return false;
        }

        public override bool AllowMainTermToBeRTL()
        {
            return true;
        }

        public override bool AllowSecondTermToBeRTL()
        {
            return false;
        }

        public override void GetFinalTerms(Localize cmp, string Main, string Secondary, out string primaryTerm, out string secondaryTerm)
        {
            primaryTerm = (string)property.GetValue(target);
            secondaryTerm = null;
        }

        public override void DoLocalize(Localize cmp, string mainTranslation, string secondaryTranslation)
        {
            if (mainTranslation != null && (string)property.GetValue(target) != mainTranslation)
            {
                property.SetValue(target, mainTranslation);
            }
        }
    }
}

/*
 * Lets I2 Localize components swap the main texture of a MeshRenderer's shared material per
 * language. The term used is the current texture name, and a translation names the texture to
 * load. That texture replaces the material's texture only when it differs from the one already
 * there.
 */
namespace I2.Loc
{
    using UnityEngine;

    public class LocalizeTarget_Unity_MeshRenderer : LocalizeTarget<UnityEngine.MeshRenderer>
    {
        /// <summary>
        /// Registration runs both from the static constructor and before the first scene load, so
        /// LocalizationManager knows the target whichever happens first.
        /// </summary>
        static LocalizeTarget_Unity_MeshRenderer() { AutoRegister(); }

        [RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType.BeforeSceneLoad)]
        static void AutoRegister()
        {
            LocalizationManager.RegisterTarget(new LocalizeTargetDesc_Type<MeshRenderer, LocalizeTarget_Unity_MeshRenderer>
            {
                Name = "MeshRenderer",
                Priority = 200
            });
        }

        public override eTermType GetPrimaryTermType(Localize cmp)
        {
            return eTermType.Texture;
        }

        public override eTermType GetSecondaryTermType(Localize cmp)
        {
            return eTermType.Text; //asset path
        }

        public override bool CanUseSecondaryTerm()
        {
            return false;
        }

        public override bool AllowMainTermToBeRTL()
        {
            return false;
        }

        public override bool AllowSecondTermToBeRTL()
        {
            return false;
        }

        /// <summary>
        /// The primary term is the name of the material's main texture, or empty when there is no
        /// material, texture or name; the secondary term is always empty.
        /// </summary>
        public override void GetFinalTerms(Localize cmp, string Main, string Secondary, out string primaryTerm, out string secondaryTerm)
        {
            Material material = GetMaterialRef(cmp);
            if (material != null && material.mainTexture != null && !string.IsNullOrEmpty(material.mainTexture.name))
            {
                primaryTerm = material.mainTexture.name;
            }
            else
            {
                primaryTerm = string.Empty;
            }

            secondaryTerm = string.Empty;
        }

        public override void DoLocalize(Localize cmp, string mainTranslation, string secondaryTranslation)
        {
            Material cmp_mat = GetMaterialRef(cmp);
            Texture oldTexture = cmp_mat != null ? cmp_mat.mainTexture : null;

            if (!string.IsNullOrEmpty(mainTranslation) && cmp_mat != null)
            {
                // Skips the lookup when the texture already has the translated name, so localizing
                // again to the same language leaves the texture as it is.
                if (oldTexture == null || oldTexture.name != mainTranslation)
                {
                    cmp_mat.mainTexture = cmp.FindTranslatedObject<Texture>(mainTranslation);
                }
            }
        }

        protected Material GetMaterialRef(Localize cmp)
        {
            if (mTarget.sharedMaterial != null)
            {
                return mTarget.sharedMaterial;
            }
            else
            {
                return null;
            }
        }
    }
}

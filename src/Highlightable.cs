/*
 * Gives a mesh object an outline highlight. On Awake it clones the global highlight prefab as a
 * child, copies the object's mesh into it, fills one material slot per material on the object and
 * hides it. On and Off show or hide that copy, playing a pulse animation chosen by type, then pass
 * the same state to descendant Highlightables that have not opted out. IsOn and GetHighlightType
 * read the state back, and GetHighlightType falls back to children when this object has no
 * highlight of its own.
 */
using Assets.Scripts.Platform;
using UnityEngine;

public class Highlightable : MonoBehaviour
{
    public Vector3 HighlightScale = Vector3.zero;

    /// <summary>
    /// If you just need thinner highlights increase this number.
    /// </summary>
    [Range(0f, 0.01f)]
    public float OutlineAmount;

    /// <summary>If true, this highlight will only activate directly: it will not be activated when a parent highlight
    /// is activated.</summary>
    [Tooltip("If true, this highlight will only activate directly: it will not be activated when a parent highlight is activated.")]
    public bool IgnoreAsChildHighlight;

    public Material MaterialOverride = null;

    public HighlightTypeEnum HighlightType { get; protected set; }

    protected GameObject highlight;
    protected Animator highlightAnimator;
    protected static readonly string interactionAnimationState = "InteractionPulse";
    protected static readonly string selectionAnimationState = "SelectionPulse";

    public enum HighlightTypeEnum
    {
        Selection,
        Interaction
    }

    protected virtual void Awake()
    {
        Init();
    }

    protected void Init()
    {
        // Objects without a MeshFilter get no highlight, so On only forwards to children and IsOn
        // returns false. The null check also stops a second Init from creating a duplicate.
        if (highlight == null && GetComponent<MeshFilter>() != null)
        {
            highlight = Instantiate<GameObject>(GlobalPrefabs.Instance.Highlight);
            highlight.transform.parent = transform;
            highlight.tag = "Highlight";
            highlight.layer = gameObject.layer;
            highlightAnimator = highlight.GetComponent<Animator>();
            // A zero HighlightScale means none was set. With no outline the copy is enlarged to
            // 1.1, 0.56, 1.1 around the mesh; otherwise it stays at scale 1 and the _Outline value
            // set below applies.
            if (HighlightScale == Vector3.zero)
            {
                if (OutlineAmount == 0f)
                {
                    highlight.transform.localScale = new Vector3(1.1f, 0.56f, 1.1f);
                }
                else
                {
                    highlight.transform.localScale = Vector3.one;
                }
            }
            else
            {
                highlight.transform.localScale = HighlightScale;
            }
            
            highlight.transform.localPosition = new Vector3(0f, 0f, 0f);
            highlight.transform.localRotation = Quaternion.identity;

            MeshFilter meshFilter = highlight.AddComponent<MeshFilter>();
            // The mesh is instantiated rather than shared. The copy is handed to InstanceDestroyer
            // together with the highlight object.
            meshFilter.mesh = Instantiate(GetComponent<MeshFilter>().sharedMesh);
            InstanceDestroyer.AddObjectToDestroy(highlight.gameObject, meshFilter.mesh);

            // Make sure there are enough material slots to cover all materials in the highlighted object.
            // This ensures better compatibility when highlighting objects with multiple materials with varying render order. 
            int materialsCount = 1;
            if (GetComponent<Renderer>() != null)
            {
                // An object with three shared materials gets three slots, all holding the same
                // highlight material. With no Renderer there is one slot.
                materialsCount = Mathf.Max(GetComponent<Renderer>().sharedMaterials.Length, materialsCount);
            }
            Material mat = MaterialOverride;
                
            if (MaterialOverride == null)
                mat = highlight.GetComponent<Renderer>().sharedMaterial;

            // SetFloat writes to the chosen material itself before it fills the slots, so every
            // slot carries the same _Outline value.
            Material[] mats = new Material[materialsCount];
            for (int i = 0; i < materialsCount; i++)
            {
                mats[i] = mat;
                mat.SetFloat("_Outline", OutlineAmount);
            }
            highlight.GetComponent<Renderer>().materials = mats;

            InstanceDestroyer.AddObjectToDestroy(highlight.GetComponent<Renderer>().gameObject, highlight.GetComponent<Renderer>().materials);
            // The highlight stays hidden until On is called, and IsOn reports this active flag.
            highlight.SetActive(false);
        }
    }

    public void Off()
    {
        // Selection is passed only because a type is required; when turning off, the type is never
        // used.
        On(false, HighlightTypeEnum.Selection);
    }

    public void On(HighlightTypeEnum type)
    {
        On(true, type);
    }

    /// <summary>
    /// GetComponentsInChildren also returns this component, hence the self check. Children already
    /// in the requested state are skipped, and each child's own On recurses further down.
    /// </summary>
    protected void On(bool on, HighlightTypeEnum type)
    {
        if (highlight != null)
        {
            highlight.SetActive(on);
            if (on)
            {
                switch (type)
                {
                    case HighlightTypeEnum.Selection:
                        highlightAnimator.Play(selectionAnimationState);
                        break;
                    case HighlightTypeEnum.Interaction:
                    // Any type other than Selection plays the interaction pulse.
                    default:
                        highlightAnimator.Play(interactionAnimationState);
                        break;
                }
                HighlightType = type;
            }
        }

        foreach (Highlightable child in GetComponentsInChildren<Highlightable>())
        {
            if (child != this && !child.IgnoreAsChildHighlight && child.IsOn() != on)
            {
                child.On(on, type);
            }
        }
    }

    public HighlightTypeEnum GetHighlightType()
    {
        // When this object has no highlight, the first eligible child that has one supplies the
        // type. Selection is returned when none does.
        if (highlight != null)
        {
            return HighlightType;
        }
        foreach (Highlightable child in GetComponentsInChildren<Highlightable>())
        {
            if (child != null && !child.IgnoreAsChildHighlight && child.highlight != null)
            {
                return child.HighlightType;
            }
        }
        return HighlightTypeEnum.Selection;
    }

    public bool IsOn()
    {
        if (highlight != null)
        {
            // activeSelf reflects only the highlight's own flag, not whether its parents are
            // active.
            return highlight.activeSelf;
        }
        return false;
    }
}

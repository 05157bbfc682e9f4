/*
 * Sets one alpha value on every TextMeshPro and VertexColor component beneath this object and
 * leaves their RGB unchanged. Awake caches the components, so the Transparency setter needs Awake
 * to have run first, and children added later are not affected.
 */
using UnityEngine;

public class ChildTransparency : MonoBehaviour
{
    protected TMPro.TextMeshPro[] textChildren;
    protected VertexColor[] vertexColourChildren;

    /// <summary>
    /// -1 means the value has never been set; it lies outside the clamped 0..1 range, so the first
    /// in-range assignment always differs and is applied.
    /// </summary>
    private float transparency = -1;

    protected void Awake()
    {
        // Passing true includes inactive children, so hidden text also gets the alpha.
        textChildren = GetComponentsInChildren<TMPro.TextMeshPro>(true);
        vertexColourChildren = GetComponentsInChildren<VertexColor>(true);
    }

    public float Transparency 
    {
        get 
        { 
            return transparency; 
        }

        set 
        {
            // The check compares the incoming value before clamping, so setting 1.5 when
            // transparency is already 1 passes and rewrites the same alpha.
            if (value != transparency)
            {
                transparency = Mathf.Clamp(value, 0f, 1f);

                for (int i = 0; i < textChildren.Length; i++)
                {
                    TMPro.TextMeshPro child = textChildren[i];
                    Color existing = child.color;
                    existing.a = transparency;
                    child.color = existing;
                }

                for (int i = 0; i < vertexColourChildren.Length; i++)
                {
                    VertexColor child = vertexColourChildren[i];
                    Color existing = child.VertColor;
                    existing.a = Mathf.Clamp(transparency, 0f, 1f);
                    child.VertColor = existing;
                    child.ApplyColor();
                }
            }
        }
    }
}

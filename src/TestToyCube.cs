/*
 * Gives a cube a random color at Start, turns it blue when highlighted and restores that color
 * when unhighlighted.
 */
using System;
using UnityEngine;

public class TestToyCube : MonoBehaviour
{
    protected Color color;

    protected MeshRenderer meshRenderer;

    public void Start()
    {
        color = UnityEngine.Random.ColorHSV();
        meshRenderer = GetComponent<MeshRenderer>();
    }

    public void OnHighlighted()
    {
        meshRenderer.material.color = Color.blue;
    }

    public void OnUnhighlighted()
    {
        meshRenderer.material.color = color;
    }
}

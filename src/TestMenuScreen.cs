/*
 * At Start, deactivates every active MenuScreen so the test scene shows none of them.
 */
using Assets.Scripts.Pacing;
using UnityEngine;

public class TestMenuScreen : MonoBehaviour
{
    // Use this for initialization
    private void Start()
    {
        var menuscreens = FindObjectsOfType<MenuScreen>();
        foreach (var screen in menuscreens)
        {
            screen.gameObject.SetActive(false);
        }
    }
}

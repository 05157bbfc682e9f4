/*
 * Builds the module's buttons in Start by creating one KeypadButton from the prefab at each
 * anchor's world position. Each button is made a child of this object and named "Button 1",
 * "Button 2" and so on.
 */
using UnityEngine;

public class TicTacToeComponent : BombComponent
{
    public GameObject[] ButtonAnchors;
    public KeypadButton ButtonPrefab;
    public float ButtonScale;

    System.Collections.Generic.List<KeypadButton> buttons;

	protected override void Start()
	{
		base.Start();
        for (int i = 0; i < ButtonAnchors.Length; i++)
        {
            GameObject anchor = ButtonAnchors[i];
            KeypadButton keypadButton = GameObject.Instantiate(ButtonPrefab);
            keypadButton.transform.parent = this.transform;
            // The world position is set after reparenting, so the button sits on its anchor
            // whatever this object's transform is.
            keypadButton.transform.position = anchor.transform.position;
            keypadButton.name = string.Format("Button {0}", i + 1);
        }
	}
}

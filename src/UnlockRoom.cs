/*
 * Exposes the protected MainMenu setter so outside code can assign it.
 */
using UnityEngine;

public class UnlockRoom : Room
{
	public void SetMainMenu(MainMenu menu)
	{
		MainMenu = menu;
	}
}

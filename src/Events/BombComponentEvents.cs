/*
 * Static multicast delegates through which bomb components report strikes, passes, button
 * releases, keypad presses and snipped wires; invoking one with no subscribers throws, so callers
 * check for null.
 */
using System;

namespace Events
{
	public class BombComponentEvents
	{
		public static ComponentStrikeEvent OnComponentStrike;
		public static ComponentPassEvent OnComponentPass;
		public static ButtonComponentReleasedEvent OnButtonComponentReleased;
		public static KeypadButtonPushedEvent OnKeypadButtonPushed;
		public static WireSnippedEvent OnWireSnipped;

		public delegate void ComponentStrikeEvent(BombComponent component, Boolean finalStrike);
		public delegate void ComponentPassEvent(BombComponent component, Boolean finalPass);
		public delegate void ButtonComponentReleasedEvent(ButtonComponent component, bool held);
		public delegate void KeypadButtonPushedEvent(KeypadComponent component, KeypadButton button);
		public delegate void WireSnippedEvent(BombComponent component, BombGame.WireColor color);
	}
}

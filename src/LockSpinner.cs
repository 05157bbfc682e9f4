/*
 * Holds a single digit that the Up and Down directions step through from 0 to 9 with wraparound.
 * Each step refreshes its TextMesh and raises OnValueChanged when a handler is set.
 */
using UnityEngine;

/// <summary>
/// A widget that adjusts a value via up and down clicking.  Range 0-9, wrapping, starts at 0.
/// </summary>
public class LockSpinner : InteractiveObject
{
    public int Value { get; protected set; }

    public TextMesh Text;

    public BombGame.VoidDelegate OnValueChanged;

    protected void Awake()
    {
        Value = 0;
        UpdateText();
    }

    public override bool HandleDirection(BombGame.Direction direction)
    {
        base.HandleDirection(direction);

        bool changed = false;

        switch (direction)
        {
            // Up from 9 gives 10, which wraps to 0; Down from 0 gives -1, which wraps to 9.
            case BombGame.Direction.Up:
                Value += 1;
                if (Value > 9)
                {
                    Value -= 10;
                }
                changed = true;
                break;
            case BombGame.Direction.Down:
                Value -= 1;
                if (Value < 0)
                {
                    Value += 10;
                }
                changed = true;
                break;
        }

        // Other directions leave Value alone and skip the callback, though the text is still
        // refreshed.
        UpdateText();

        if (changed && OnValueChanged != null)
        {
            OnValueChanged();
        }
        return false;
    }

    protected void UpdateText()
    {
        Text.text = Value.ToString();        
    }
}

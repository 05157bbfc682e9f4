/*
 * A single selectable dossier menu row with localized text that runs its OnLeft and OnRight
 * handlers on left and right input. For layout it reports one selectable and a fixed height of
 * 0.025, which subclasses can override.
 */
using BombGame;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class MenuEntry : Selectable
{
    public TextMeshPro EntryText;
    public bool IsHidden = false;

    [ContextMenu("Push Left")]
    protected override void HandleLeftPush()
    {
        // The attached AudioSource plays only when a handler actually ran.
        if (OnLeft != null)
        {
            OnLeft();
            GetComponent<AudioSource>().Play();
        }
    }

    [ContextMenu("Push Right")]
    protected override void HandleRightPush()
    {
        if (OnRight != null)
        {
            OnRight();
            GetComponent<AudioSource>().Play();
        }
    }

    public void SetTerm(string term, string localizedText = null)
    {
        // A null term falls back to showing localizedText as-is.
        if (term != null)
        {
            Localization.SetTerm(term, EntryText.gameObject);
        }
        else
        {
            SetLocalizedText(localizedText);
        }
    }

    public void SetLocalizedText(string text)
    {
        EntryText.text = text;
    }

    /// <summary>
    /// Lets the base class handle the direction first, then triggers the left or right push;
    /// returns false for every direction.
    /// </summary>
    public override bool HandleDirection(Direction direction)
    {
        base.HandleDirection(direction);

        if (direction == Direction.Left)
        {
            HandleLeftPush();
        }

        if (direction == Direction.Right)
        {
            HandleRightPush();
        }

        return false;
    }

    public virtual int GetSelectableCount()
    {
        return 1;
    }

    public virtual List<Selectable> GetSelectables()
    {
        List<Selectable> list = new List<Selectable>();
        list.Add(GetComponent<Selectable>());
        return list;
    }

    public virtual float GetHeight()
    {
        return 0.025f;
    }
}

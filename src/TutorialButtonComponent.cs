/*
 * Drives the tutorial's big button. It tracks how long the button is held, opens and closes a lid
 * as the module or button gains and loses selection, and runs OnReleaseAction when the button is
 * released. The PressableButton calls back through the IParent interface; in the shown code OnHold
 * starts a hold and OnRelease ends it. Start must run first, because it links the button and
 * subscribes to the module's and the button's Selectable events. LidBehaviour chooses whether the
 * lid opens when the module is selected or when it is interacted with.
 */
using BombGame;
using UnityEngine;
using Assets.Scripts.Input;
using Assets.Scripts.Records;
using System;

public class TutorialButtonComponent : MonoBehaviour, PressableButton.IParent
{
    public enum OpenLidBehaviour
    {
        OnSelection,
        OnInteraction
    }

    public System.Action OnReleaseAction;

    public PressableButton button;

    public GameObject LED_Off;

    public Animator LidAnimator;

    public OpenLidBehaviour LidBehaviour = OpenLidBehaviour.OnInteraction;

    public BombGame.ButtonColor ButtonColor { get; protected set; }

    public BombGame.ButtonInstruction ButtonInstruction { get; protected set; }

    public BombGame.BigButtonLEDColor IndicatorColor { get; protected set; }

    public bool IsHolding { get; protected set; }

    protected float heldDuration;

    protected bool isLidOpen = false;

    protected float pressThreshold = 0.5f;

    protected Selectable moduleSelectable;
    protected Selectable buttonSelectable;

    protected void Start()
    {
        // A heldDuration of -1 means not held. OnHold sets it to 0, and only then does Update
        // start counting.
        this.heldDuration = -1f;
        button.parentComponent = this;
        SetButtonInstruction(ButtonInstruction.Press);
        button.SetColor(BombGame.ButtonColor.red);
        this.IsHolding = false;
        this.SetIndicatorOff();

        moduleSelectable = GetComponent<Selectable>();
        moduleSelectable.OnSelect += OnModuleSelect;
        moduleSelectable.OnDeselect += OnModuleDeselect;
        moduleSelectable.OnInteract += OnModuleInteract;

        buttonSelectable = button.GetComponent<Selectable>();
        buttonSelectable.OnDeselect += OnButtonDeselect;
        buttonSelectable.OnCancel += OnButtonCancel;
    }

    private void Update()
    {
        // The check runs before this frame's time is added, so IsHolding turns true on the first
        // frame after the recorded hold passes 0.5 seconds.
        if (this.heldDuration > this.pressThreshold && !this.IsHolding)
        {
            this.IsHolding = true;
        }

        if (this.heldDuration > -1f)
        {
            this.heldDuration += Time.deltaTime;
        }
    }

    /// <summary>
    /// Returns true in both lid modes.
    /// </summary>
    protected bool OnModuleInteract()
    {
        if (LidBehaviour == OpenLidBehaviour.OnInteraction)
        {
            OpenLid();
        }

        return true;
    }

    public void OnModuleSelect()
    {
        if (LidBehaviour == OpenLidBehaviour.OnSelection)
        {
            OpenLid();
        }
    }

    public void OnModuleDeselect(Selectable newSelectable)
    {
        // When a selection change moves focus to one of the module's own children, such as the
        // button itself, the lid stays open.
        if (LidBehaviour == OpenLidBehaviour.OnSelection && isLidOpen)
        {
            bool Activating = false;
            if (newSelectable != null)
            {
                // new selection may be a child of this module, so check all children for new selection
                for (int i = 0; i < moduleSelectable.Children.Length; i++)
                {
                    if (moduleSelectable.Children[i] == newSelectable)
                    {
                        Activating = true;
                        break;
                    }
                }
            }

            // if not activating a new child, Close Lid
            if (Activating == false)
            {
                CloseLid();
            }
        }
    }

    public void OnButtonDeselect(Selectable newSelectable)
    {
        // Unlike the module handlers, this check ignores LidBehaviour and closes the lid unless
        // focus returns to the module itself.
        if (newSelectable != moduleSelectable)
        {
            CloseLid();
        }
    }

    public bool OnButtonCancel()
    {
        // In OnSelection mode, cancelling from the button leaves the lid to the module's deselect
        // handler.
        if (LidBehaviour == OpenLidBehaviour.OnInteraction)
        {
            CloseLid();
        }

        return true;
    }

    void OpenLid()
    {
        // The guard keeps repeated open requests from setting the animator parameter again.
        if (!isLidOpen)
        {
            isLidOpen = true;
            LidAnimator.SetBool("IsLidOpen", isLidOpen);
        }
    }

    void CloseLid()
    {
        if (isLidOpen)
        {
            isLidOpen = false;
            LidAnimator.SetBool("IsLidOpen", isLidOpen);
        }
    }

    private string GetButtonInstructionTerm(BombGame.ButtonInstruction instruction)
    {
        switch (instruction)
        {
            case BombGame.ButtonInstruction.Detonate:
                return "BigButton/rule_detonate";
            case BombGame.ButtonInstruction.Press:
                return "BigButton/rule_press";
            case BombGame.ButtonInstruction.Hold:
                return "BigButton/rule_hold";
            case BombGame.ButtonInstruction.Abort:
                return "BigButton/rule_abort";
            default:
                // For any other instruction the term is null, and that null is passed on to the
                // button's SetTerm.
                return null;
        }
    }
    private void SetButtonInstruction(BombGame.ButtonInstruction val)
    {
        this.ButtonInstruction = val;
        button.SetTerm(GetButtonInstructionTerm(val));
    }

    public void OnHold()
    {
        this.heldDuration = 0f;
        // 0.5 is the haptic amplitude for the start of a hold.
        KTInputManager.Instance.AddInteractionPunch(base.transform.position, AbstractHapticUtil.HapticType.ButtonHold, 0.5f, 0.75f, 0.3f);
    }

    public void OnRelease()
    {
        // The release haptic only plays for holds longer than 1 second, so a quick press gives
        // none.
        if (this.heldDuration > 1f)
        {
            KTInputManager.Instance.AddInteractionPunch(base.transform.position, AbstractHapticUtil.HapticType.ButtonRelease, -0.35f, 0.75f, 0.3f);
        }
        this.IsHolding = false;
        // Setting the duration back to -1 stops Update from counting until the next OnHold.
        this.heldDuration = -1f;
        this.SetIndicatorOff();
        if (this.OnReleaseAction != null)
        {
            this.OnReleaseAction();
        }
    }

    protected void SetIndicatorOff()
    {
        // The indicator is shown as off by activating the LED_Off object.
        this.LED_Off.SetActive(true);
    }
}

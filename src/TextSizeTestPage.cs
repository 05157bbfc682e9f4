/*
 * Test page for tuning text sizes and hold distance. Holding on-page buttons grows or shrinks two
 * TextMeshPro font sizes and the binder's hold distance, and readouts show the results. Awake
 * hooks each button's InteractiveObject so a flag is set when interaction starts and cleared when
 * it ends. FixedUpdate applies a fixed step for each set flag on every physics tick, then
 * refreshes all readouts. SetupSelectable must be called separately to put the six buttons under
 * the binder's selectable and make it the input root.
 */
using TMPro;
using UnityEngine;

public class TextSizeTestPage : MonoBehaviour
{
    /// <summary>
    /// Supplies the Selectable that parents the buttons, the FloatingHoldable whose FocusDistance
    /// is tuned, and the transform used for the measured distance.
    /// </summary>
    public BombBinder BombBinder;
    
    public TextMeshPro LabelText;
    public TextMeshPro MainText;
    public TextMeshPro LabelTextDisplay;
    public TextMeshPro MainTextDisplay;
    public TextMeshPro HoldDistanceDisplay;
    public TextMeshPro ActualHoldDistanceDisplay;
    public TextMeshPro CameraOffset;

    public Selectable DecreaseLabel;
    public Selectable IncreaseLabel;
    public Selectable DecreaseText;
    public Selectable IncreaseText;
    public Selectable DecreaseHold;
    public Selectable IncreaseHold;

    /// <summary>
    /// Written only by the Awake handlers and read each FixedUpdate. If an increase and a decrease
    /// flag are both set, their steps cancel out.
    /// </summary>
    protected bool increaseLabelSize;
    protected bool decreaseLabelSize;
    protected bool increaseTextSize;
    protected bool decreaseTextSize;
    protected bool increaseHoldSize;
    protected bool decreaseHoldSize;

    public void Awake()
    {
        IncreaseLabel.GetComponent<InteractiveObject>().OnInteract += (obj) => { increaseLabelSize = true; };
        IncreaseLabel.GetComponent<InteractiveObject>().OnInteractEnded += (obj) => { increaseLabelSize = false; };
        DecreaseLabel.GetComponent<InteractiveObject>().OnInteract += (obj) => { decreaseLabelSize = true; };
        DecreaseLabel.GetComponent<InteractiveObject>().OnInteractEnded += (obj) => { decreaseLabelSize = false; };

        IncreaseText.GetComponent<InteractiveObject>().OnInteract += (obj) => { increaseTextSize = true; };
        IncreaseText.GetComponent<InteractiveObject>().OnInteractEnded += (obj) => { increaseTextSize = false; };
        DecreaseText.GetComponent<InteractiveObject>().OnInteract += (obj) => { decreaseTextSize = true; };
        DecreaseText.GetComponent<InteractiveObject>().OnInteractEnded += (obj) => { decreaseTextSize = false; };

        IncreaseHold.GetComponent<InteractiveObject>().OnInteract += (obj) => { increaseHoldSize = true; };
        IncreaseHold.GetComponent<InteractiveObject>().OnInteractEnded += (obj) => { increaseHoldSize = false; };
        DecreaseHold.GetComponent<InteractiveObject>().OnInteract += (obj) => { decreaseHoldSize = true; };
        DecreaseHold.GetComponent<InteractiveObject>().OnInteractEnded += (obj) => { decreaseHoldSize = false; };
    }

    protected void FixedUpdate()
    {
        // Steps apply per physics tick. At Unity's default 0.02 s fixed timestep (50 ticks per
        // second), holding a button changes a font size by 0.025 per second and the distance by
        // 0.05 m per second.
        float sizeStep = 0.0005f;
        float distStep = 0.001f;
        if (increaseLabelSize)
            LabelText.fontSize += sizeStep;
        if (decreaseLabelSize)
            LabelText.fontSize -= sizeStep;
        if (increaseTextSize)
            MainText.fontSize += sizeStep;
        if (decreaseTextSize)
            MainText.fontSize -= sizeStep;
        if (increaseHoldSize)
        {
            BombBinder.GetComponent<FloatingHoldable>().FocusDistance += distStep;

            BombBinder.GetComponent<FloatingHoldable>().Hold();
        }
        if (decreaseHoldSize)
        {
            BombBinder.GetComponent<FloatingHoldable>().FocusDistance -= distStep;

            BombBinder.GetComponent<FloatingHoldable>().Hold();
        }

        LabelTextDisplay.text = "Label size: " + LabelText.fontSize;
        MainTextDisplay.text = "Main Text: " + MainText.fontSize;
        HoldDistanceDisplay.text = "Hold Distance: " + BombBinder.GetComponent<FloatingHoldable>().FocusDistance + "m";
        // Shows the measured distance from the binder to the player's active center transform,
        // which can differ from the configured FocusDistance shown above.
        ActualHoldDistanceDisplay.text =
            "Actual Hold Distance: " + Vector3.Distance(
                BombBinder.transform.position, SceneManager.Instance.PlayerController.GetActiveCenterTransform().position
            ) + "m";
        // World-space vector from the holdable target transform to the active center transform,
        // printed per axis in metres.
        var camOffset =
            SceneManager.Instance.PlayerController.GetActiveCenterTransform().position -
            SceneManager.Instance.PlayerController.FloatingHoldableTargetTransform.transform.position;
        CameraOffset.text = $"({camOffset.x}m, {camOffset.y}m, {camOffset.z}m)";
    }

    public void SetupSelectable()
    {
        // Buttons are listed as decrease/increase pairs to match ChildRowLength 2, giving three
        // rows of two.
        BombBinder.Selectable.Children = new[]
        {
            DecreaseLabel, IncreaseLabel,
            DecreaseText, IncreaseText,
            DecreaseHold, IncreaseHold
        };
        BombBinder.Selectable.ChildRowLength = 2;
        BombBinder.Selectable.Init();

        // Each button is parented and initialized only after the binder's selectable has its
        // children and has run Init.
        IncreaseLabel.Parent = BombBinder.Selectable;
        DecreaseLabel.Parent = BombBinder.Selectable;
        IncreaseText.Parent = BombBinder.Selectable;
        DecreaseText.Parent = BombBinder.Selectable;
        IncreaseHold.Parent = BombBinder.Selectable;
        DecreaseHold.Parent = BombBinder.Selectable;

        IncreaseLabel.Init();
        DecreaseLabel.Init();
        IncreaseText.Init();
        DecreaseText.Init();
        IncreaseHold.Init();
        DecreaseHold.Init();

        // Making the binder the root lets input navigation reach the buttons, and default
        // selection starts there.
        KTInputManager.Instance.RootSelectable = BombBinder.Selectable;
        KTInputManager.Instance.SelectRootDefault();
    }
}

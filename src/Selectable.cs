/*
 * Represents a node in a tree of selectable objects, where each node has a Parent and a Children
 * array laid out as a row-major grid. Directional input moves between siblings on the parent's
 * grid, either by scanning rows or by a widening nearest-neighbour search. Selection, interaction,
 * cancel, analog and direction input are forwarded to an InteractiveObject or BombComponent on the
 * same object and to the optional delegate hooks. Each node owns a SelectableArea of trigger
 * colliders built lazily from its Highlight. Drilling into or away from a node switches which
 * level's areas are active, and motion-control activation walks the tree down to the leaves.
 */
using System;
using Assets.Scripts.Input;
using DarkTonic.MasterAudio;
using log4net;
using UnityEngine;

public class Selectable : MonoBehaviour {
  public delegate bool OnCancelHandler();
  public delegate void OnDeselectHandler(Selectable newSelectable);
  public delegate bool OnInteractHandler();

  protected static ILog logger = LogManager.GetLogger("Input");

  public Selectable Parent;

  public Selectable[] Children;

  public Selectable LastSelectedChild { get; set; }

  /// <summary>
  /// When true, GetSelectableByRow and GetNearestSelectable return null without searching.
  /// </summary>
  public bool IsPassThrough;

  public bool UseRowBasedChildSelection;

  /// <summary>
  /// Number of columns in the Children grid; child index k sits at x = k % ChildRowLength, y = k /
  /// ChildRowLength. Zero makes Init skip coordinate setup.
  /// </summary>
  public int ChildRowLength;

  /// <summary>
  /// Read on the parent: lets GetNearestSelectable continue from the opposite side of the grid when
  /// nothing lies in the pressed direction.
  /// </summary>
  public bool AllowSelectionWrapX;

  public bool AllowSelectionWrapY;

  /// <summary>
  /// Column and row of this node within Parent.Children, written by the parent's Init.
  /// </summary>
  public int x;

  public int y;

  public Highlightable Highlight;

  public bool ForceSelectionHighlight;

  public bool ForceInteractionHighlight;

  public bool FocusOnInteraction;

  public float FocusDistance;

  public float TouchFocusDistance;

  public SelectableArea SelectableArea;

  public Action OnSelect;
  public OnDeselectHandler OnDeselect;
  public OnCancelHandler OnCancel;
  public OnInteractHandler OnInteract;

  public Action OnHighlight;
  public Action OnHighlightEnded;
  public Action OnFocus;
  public Action OnDefocus;

  public Action OnLeft;
  public Action OnRight;

  /// <summary>
  /// Tried first by GetDefaultChild; an out-of-range index or a null slot falls back to the first
  /// non-null child.
  /// </summary>
  public int DefaultSelectableIndex;

  //used to remove modules from the bomb
  public bool HasInteractEnded;

  /// <summary>
  /// Turned into extra trigger colliders on the Highlight object by CreateSelectableArea, which
  /// then destroys their GameObjects.
  /// </summary>
  public BoxCollider[] AdditionalCrosshairColliders;

  public Vector3 HighlightScale = Vector3.zero;

  public bool StickyGaze = true;

  /// <summary>
  /// Number of AddHighlight calls not yet matched by RemoveHighlight.
  /// </summary>
  protected int highlightCount;

  /// <summary>
  /// Used by GetFocusDistance when both configured distances are zero.
  /// </summary>
  protected static readonly float DEFAULT_FOCUS_DISTANCE = 0.52f;

  /// <summary>
  /// Creates the area before Init. If an area was assigned but not linked back, it is pointed at
  /// this Selectable so overlap queries can resolve it.
  /// </summary>
  void Start() {
    highlightCount = 0;
    CreateSelectableArea();
    Init();

    if (SelectableArea != null && SelectableArea.Selectable == null) {
      SelectableArea.Selectable = this;
    }
  }
  public void Init() {

    // Go through and initialize child coordinates
    if (ChildRowLength == 0 || Children == null) {
      return;
    }

    // Runs one row past the last full row to cover a partial row, and the bounds check skips slots
    // beyond the array. With 3 columns and 7 children, index 6 gets x 0, y 2.
    for (int i = 0; i <= Children.Length / ChildRowLength; i++) {
      for (int j = 0; j < ChildRowLength; j++) {
        if (((i * ChildRowLength) + j) < Children.Length) {
          if (Children[(i * ChildRowLength) + j] != null) {
            Children[(i * ChildRowLength) + j].y = i;
            Children[(i * ChildRowLength) + j].x = j;
          }
        }
      }
    }

    // Check to make sure child is a child
    if (LastSelectedChild != null) {
      // The flag stays true only when LastSelectedChild is not found among Children; it is then
      // cleared, so GetCurrentChild falls back to the default child.
      bool isLastSelectedChildAChild = true;
      for (int i = 0; i < Children.Length; i++) {
        if (Children[i] == LastSelectedChild) {
          isLastSelectedChildAChild = false;
          break;
        }
      }

      if (isLastSelectedChildAChild) {
        LastSelectedChild = null;
      }
    }
  }

  public void SetHighlight(bool on) {
    if (Highlight == null) {
      return;
    }

    if (Highlight != null) {
      if (on) {
        Highlight.On(GetHighlightType());

        if (OnHighlight != null) {
          OnHighlight();
        }
      } else {
        Highlight.Off();

        if (OnHighlightEnded != null) {
          OnHighlightEnded();
        }
      }
    }
  }

  /// <summary>
  /// The force flags win, interaction before selection; otherwise an InteractiveObject on the
  /// object selects the interaction style.
  /// </summary>
  protected virtual Highlightable.HighlightTypeEnum GetHighlightType() {
    Highlightable.HighlightTypeEnum highlightType;

    if (ForceInteractionHighlight) {
      highlightType = Highlightable.HighlightTypeEnum.Interaction;
    } else if (ForceSelectionHighlight) {
      highlightType = Highlightable.HighlightTypeEnum.Selection;
    } else if (GetComponent<InteractiveObject>() != null) {
      highlightType = Highlightable.HighlightTypeEnum.Interaction;
    } else {
      highlightType = Highlightable.HighlightTypeEnum.Selection;
    }

    return highlightType;
  }

  /// <summary>
  /// Highlights first, then optionally plays the selection tick at this transform, then raises
  /// OnSelect.
  /// </summary>
  public virtual void HandleSelect(bool playSound) {
    logger.DebugFormat("HandleSelect: {0}", name);
    SetHighlight(true);

    if (playSound) {
      MasterAudio.PlaySound3DAtTransformAndForget("selectiontick", transform);
    }

    if (OnSelect != null) {
      OnSelect();
    }
  }

  /// <summary>
  /// Turns the highlight off and ends any running interaction before OnDeselect, which receives the
  /// Selectable taking over, or null if none was given.
  /// </summary>
  public void HandleDeselect(Selectable newSelectable = null) {
    logger.DebugFormat("HandleDeselect: {0} (new selectable will be {1})", name, newSelectable);
    SetHighlight(false);
    OnInteractEnded();

    if (OnDeselect != null) {
      OnDeselect(newSelectable);
    }
  }

  protected virtual void HandleLeftPush() {
    if (OnLeft != null) {
      OnLeft();
    }
  }

  protected virtual void HandleRightPush() {
    if (OnRight != null) {
      OnRight();
    }
  }

  /// <summary>
  /// Focuses a BombComponent, triggers the InteractiveObject, then runs OnInteract. The result is
  /// true unless OnInteract returns false.
  /// </summary>
  public bool HandleInteract() {
    bool shouldPlayInteractClick = true;

    logger.DebugFormat("OnInteract: {0}", name);

    // VR Only - Focus
    BombComponent bomb = GetComponent<BombComponent>();
    if (bomb != null) {
      bomb.Focused();

      if (OnFocus != null) {
        OnFocus();
      }
    }

    // General interaction
    InteractiveObject interactiveObject = GetComponent<InteractiveObject>();
    if (interactiveObject != null) {
      interactiveObject.Interact();
    }

    if (OnInteract != null) {
      shouldPlayInteractClick &= OnInteract();
    }

    return shouldPlayInteractClick;
  }

  public virtual void OnInteractEnded() {
    InteractiveObject interactiveObject = GetComponent<InteractiveObject>();
    if (interactiveObject != null) {
      interactiveObject.InteractEnded();
    }
  }

  public void HandleAnalog(float horizontal, float vertical) {
    InteractiveObject interactiveObject = GetComponent<InteractiveObject>();
    if (interactiveObject != null) {
      interactiveObject.HandleAnalog(horizontal, vertical);
    }
  }

  /// <summary>
  /// An InteractiveObject gets first claim. Only if it does not handle the direction do Left and
  /// Right fire OnLeft or OnRight, and the return value stays false even when a push handler ran.
  /// </summary>
  public virtual bool HandleDirection(BombGame.Direction direction) {
    bool handled = false;

    InteractiveObject interactiveObject = GetComponent<InteractiveObject>();
    if (interactiveObject != null) {
      handled = interactiveObject.HandleDirection(direction);
    }

    if (!handled) {
      if (direction == BombGame.Direction.Left) {
        HandleLeftPush();
      }

      if (direction == BombGame.Direction.Right) {
        HandleRightPush();
      }
    }

    return handled;
  }

  /// <summary>
  /// Defocuses the parent's BombComponent and raises the parent's OnDefocus before asking OnCancel.
  /// With no OnCancel set, the cancel is accepted and true is returned.
  /// </summary>
  public bool HandleCancel() {
    logger.DebugFormat("HandleCancel: {0}", name);

    if (Parent != null) {
      // VR only
      if (Parent.GetComponent<BombComponent>() != null) {
        Parent.GetComponent<BombComponent>().Defocused();
      }

      if (Parent.OnDefocus != null) {
        Parent.OnDefocus();
      }
    }

    if (OnCancel != null) {
      return OnCancel();
    }

    return true;
  }

  /// <summary>
  /// Zero means unset. A touch distance applies only under touch control and when nonzero;
  /// otherwise FocusDistance is used if nonzero, else 0.52.
  /// </summary>
  public float GetFocusDistance() {
    if (KTInputManager.Instance.CurrentControlType == ControlType.Touch && !Mathf.Approximately(TouchFocusDistance, 0.0f)) {
      return TouchFocusDistance;
    }

    if (!Mathf.Approximately(FocusDistance, 0)) {
      return FocusDistance;
    }

    return DEFAULT_FOCUS_DISTANCE;
  }

  public Selectable GetDefaultChild() {
    if (Children.Length > 0) {
      // Set default to center child, if it exists
      if (DefaultSelectableIndex >= 0 && DefaultSelectableIndex < Children.Length && Children[DefaultSelectableIndex] != null) {
        return Children[DefaultSelectableIndex];
      }

      // Otherwise return first non-null child
      for (int i = 0; i < Children.Length; i++) {
        if (Children[i] != null) {
          return Children[i];
        }
      }
    }

    return null;
  }

  /// <summary>
  /// Returns null outside the grid. The cX check stops a column past the row end from wrapping into
  /// the next row: with 3 columns, GetChild(3, 0) is null rather than index 3.
  /// </summary>
  public Selectable GetChild(int cX, int cY) {
    int index = cY * ChildRowLength + cX;
    if (index >= Children.Length || index < 0 || cX >= ChildRowLength || cX < 0) {
      return null;
    }

    return Children[index];
  }

  /// <summary>
  /// The parent's UseRowBasedChildSelection chooses between the row scan and the nearest-neighbour
  /// search.
  /// </summary>
  public Selectable GetSelectable(BombGame.Direction direction) {
    if (Parent != null && Parent.UseRowBasedChildSelection) {
      return GetSelectableByRow(direction);
    } else {
      return GetNearestSelectable(direction);
    }
  }

  public Selectable GetSelectableByRow(BombGame.Direction direction) {
    int row;

    if (Parent == null) {
      return null;
    }

    if (IsPassThrough) {
      // We are pass through - This will tell the parent to check children
      return null;
    }

    switch (direction) {
    case BombGame.Direction.Left:
      // Left and Right scan outward along the same row and return the first non-null child,
      // without wrapping.
      for (int i = 0, j = (x - 1); j >= i; j--) {
        Selectable c = Parent.GetChild(j, y);
        if (c != null) {
          return c;
        }
      }
      break;

    case BombGame.Direction.Right:
      for (int i = (Parent.ChildRowLength - 1), j = (x + 1); j <= i; j++) {
        Selectable c = Parent.GetChild(j, y);
        if (c != null) {
          return c;
        }
      }
      break;

    case BombGame.Direction.Down:

      // Number of rows, rounded up for a partial last row: 7 children in rows of 3 give 3 rows.
      row = Mathf.CeilToInt(((float)Parent.Children.Length) / ((float)Parent.ChildRowLength));

      if (y < (row - 1)) {
        // Searches the adjacent row starting at the same column, widening one column at a time and
        // trying the right side before the left at each step.
        for (int j = 0; j < Parent.ChildRowLength; j++) {
          Selectable c = Parent.GetChild(x + j, y + 1);
          if (c != null) {
            return c;
          }

          c = Parent.GetChild(x - j, y + 1);
          if (c != null) {
            return c;
          }
        }
      }
      break;

    case BombGame.Direction.Up:
      if (y > 0) {
        for (int j = 0; j < Parent.ChildRowLength; j++) {
          Selectable c = Parent.GetChild(x + j, y - 1);
          if (c != null) {
            return c;
          }

          c = Parent.GetChild(x - j, y - 1);
          if (c != null) {
            return c;
          }
        }
      }
      break;
    }

    return null;
  }

  public Selectable GetNearestSelectable(BombGame.Direction direction) {
    if (Parent == null) {
      return null;
    }

    if (IsPassThrough) {
      // We are pass through - This will tell the parent to check children
      return null;
    }

    // While we haven't found an item from this one
    // OR we still haven't reached the end of the sibling ==> Increase count
    int searchRadius = Mathf.Max(Parent.ChildRowLength, Parent.Children.Length / Parent.ChildRowLength);
    // searchRadius bounds both the sideways offset i and the distance j; with 3 columns and 9
    // children it is max(3, 3) = 3. Because i is the outer loop, every distance straight ahead is
    // tried before any sideways offset.
    for (int i = 0; i < searchRadius; i++) {
      for (int j = 1; j < searchRadius; j++) {
        Selectable selectable = GetChildInDirection(direction, i, j);

        if (selectable != null) {
          return selectable;
        }
      }
    }

    // If we couldn't find one and we allow wrapping
    if (Parent != null &&
      ((((direction == BombGame.Direction.Down || direction == BombGame.Direction.Up) && Parent.AllowSelectionWrapY) ||
          ((direction == BombGame.Direction.Left || direction == BombGame.Direction.Right) && Parent.AllowSelectionWrapX)))) {
      // 1) go through all reverse in search of a selectale
      for (int i = 0; i < searchRadius; i++) {
        // Negative j searches the opposite side, starting from the farthest cell. Pressing Up on
        // the top of 3 rows first tries y + 3, which is outside the grid, then y + 2, landing on
        // the bottom row.
        for (int j = -searchRadius; j < 0; j++) {
          Selectable selectable = GetChildInDirection(direction, i, j);

          if (selectable != null) {
            return selectable;
          }
        }
      }
    }

    return null;
  }

  /// <summary>
  /// Returns the cell j steps along the direction and i cells to one side, preferring the left side
  /// for vertical moves and the upper side for horizontal ones.
  /// </summary>
  public Selectable GetChildInDirection(BombGame.Direction direction, int i, int j) {
    // ALGORITHM: Starting at the current selectable, search "i" items parallel to the current placement and "j
    // items" orthogonal to the current placement.
    Selectable selectable = null;
    Selectable alternativeSelectable = null;

    switch (direction) {
    case BombGame.Direction.Up:
      selectable = Parent.GetChild(x - i, y - j);
      alternativeSelectable = Parent.GetChild(x + i, y - j);
      break;

    case BombGame.Direction.Down:
      selectable = Parent.GetChild(x - i, y + j);
      alternativeSelectable = Parent.GetChild(x + i, y + j);
      break;

    case BombGame.Direction.Left:
      selectable = Parent.GetChild(x - j, y - i);
      alternativeSelectable = Parent.GetChild(x - j, y + i);
      break;

    case BombGame.Direction.Right:
      selectable = Parent.GetChild(x + j, y - i);
      alternativeSelectable = Parent.GetChild(x + j, y + i);
      break;
    }

    if (selectable != null) {
      return selectable;
    }

    if (alternativeSelectable != null) {
      return alternativeSelectable;
    }

    return null;
  }

  /// <summary>
  /// This method is used to create a selectable area to interact with the game. This does influence the game state
  /// so the selectable area should be deactivated after or before the motion controls
  /// </summary>
  public virtual void CreateSelectableArea() {
    // Runs only when no area exists and a Highlight is set. The trigger colliders and the
    // SelectableArea go on the Highlight object, not on this one.
    if (SelectableArea == null) {
      if (Highlight != null) {
        MeshRenderer highlightMeshRenderer = Highlight.gameObject.GetComponent<MeshRenderer>();

        if (highlightMeshRenderer == null) {
          highlightMeshRenderer = Highlight.gameObject.AddComponent<MeshRenderer>();
          highlightMeshRenderer.enabled = false;  // We disable the mesh renderer as it is just used for its transform information
        }

        BoxCollider boxCollider = Highlight.gameObject.AddComponent<BoxCollider>();
        boxCollider.isTrigger = true;

        // Added after the BoxCollider, so if the Highlight object is active the area's Awake runs
        // here and collects that collider into Colliders.
        SelectableArea = Highlight.gameObject.AddComponent<SelectableArea>();
        SelectableArea.Selectable = this;

        // Objects on the HeldBomb layer keep their layer; everything else moves to the Crosshair
        // layer.
        if (gameObject.layer != (int)Layers.Rig.Layer.HeldBomb) {
          SelectableArea.gameObject.layer = (int)Layers.Rig.Layer.Crosshair;
        }

        // Add any additional colliders
        if (AdditionalCrosshairColliders != null) {
          for (int i = 0; i < AdditionalCrosshairColliders.Length; i++) {
            // Copies keep the source's size and center as local values on the Highlight object.
            // They are appended to Colliders by hand because they are added after the area.
            BoxCollider copiedBoxCollider = Highlight.gameObject.AddComponent<BoxCollider>();
            copiedBoxCollider.size = AdditionalCrosshairColliders[i].size;
            copiedBoxCollider.center = AdditionalCrosshairColliders[i].center;
            copiedBoxCollider.isTrigger = true;

            SelectableArea.Colliders.Add(copiedBoxCollider);

            Destroy(AdditionalCrosshairColliders[i].gameObject);
          }
        }

        // New areas start inactive; ActivateChildSelectableAreas or ActivateMotionControls switch
        // them on.
        SelectableArea.DeactivateSelectableArea();
      }
    }
  }

  /// <summary>
  /// Called when this selectable is tapped so that it deactivates its children. This probably should not be called
  /// outside of module interaction.
  /// </summary>
  /// <param name="newParent">New parent - We use this to determine the root we will go up to</param>
  public void OnDrillAway(Selectable newParent) {
    DeactivateChildSelectableAreas(newParent);
  }

  /// <summary>
  /// Called when the selectable becomes the first selectable in a "stack", so it activates its immediate children
  /// </summary>
  public void OnDrillTo() {
    ActivateChildSelectableAreas();
  }

  protected void ActivateChildSelectableAreas() {
    // Deactivate this selectable area and then activate children selectable areas (in case we are going back to a parent)
    if (SelectableArea != null) {
      SelectableArea.DeactivateSelectableArea();
    }

    // Children without an area get one created here, so areas are built lazily when their parent
    // is drilled into.
    for (int i = 0; i < Children.Length; i++) {
      if (Children[i] != null) {
        // This is used for modules to reactivate their selectable areas
        if (Children[i].SelectableArea != null) {
          Children[i].SelectableArea.ActivateSelectableArea();
        } else {
          Children[i].CreateSelectableArea();

          if (Children[i].SelectableArea != null) {
            Children[i].SelectableArea.ActivateSelectableArea();
          }
        }
      }
    }
  }

  /// <summary>
  /// Switches off only the direct children's areas; this node's own area and deeper levels are left
  /// as they are.
  /// </summary>
  public void DeactivateImmediateChildSelectableAreas() {
    for (int i = 0; i < Children.Length; i++) {
      if (Children[i] != null && Children[i].SelectableArea != null) {
        Children[i].SelectableArea.DeactivateSelectableArea();
      }
    }
  }

  protected void DeactivateChildSelectableAreas(Selectable newParent) {
    // First make sure that the new parent isn't among the children of this current parent. If it is return.
    {
      // Returns early when newParent is this node or one of its descendants, detected by walking
      // newParent's Parent chain.
      Selectable curSelectable = newParent;
      while (curSelectable != null) {
        if (curSelectable == this) {
          return;
        }

        curSelectable = curSelectable.Parent;
      }
    }

    // Next, work our way up until you reach the new parent
    Selectable currentSelectable = this;
    // For a chain Root, Face, Module, calling Module.OnDrillAway(Face) deactivates Module's
    // children, steps to Face and activates Face's own area. A null newParent walks up to the root
    // and activates nothing.
    while (currentSelectable != newParent && currentSelectable != null) {
      // Deactivate each selectable
      for (int i = 0; i < currentSelectable.Children.Length; i++) {
        if (currentSelectable.Children[i] != null && currentSelectable.Children[i].SelectableArea != null) {
          currentSelectable.Children[i].SelectableArea.DeactivateSelectableArea();
        }
      }

      // Go to the parent
      currentSelectable = currentSelectable.Parent;

      // Activate the parent selectable
      if (currentSelectable != null && currentSelectable == newParent && currentSelectable.SelectableArea != null) {
        currentSelectable.SelectableArea.ActivateSelectableArea();
      }
    }
  }

  public Selectable GetCurrentChild() {
    // LastSelectedChild wins; otherwise the default child is used.
    return LastSelectedChild ?? GetDefaultChild();
  }

  public int GetNextEmptyChildIndex() {
    for (int i = 0; i < Children.Length; i++) {
      if (Children[i] == null) {
        return i;
      }
    }

    // -1 means every slot is filled.
    return -1;
  }

  /// <summary>
  /// Leaves switch their own area on, and inner nodes recurse into non-null children, so only leaf
  /// areas are activated. A FloatingHoldable on this object also has its area activated and its
  /// motion controls enabled.
  /// </summary>
  public virtual void ActivateMotionControls() {
    if (IsLeafNode()) {
      if (SelectableArea != null) {
        SelectableArea.ActivateSelectableArea();
      }
    } else {
      foreach (Selectable s in Children) {
        if (s != null) {
          s.ActivateMotionControls();
        }
      }
    }

    FloatingHoldable holdable = GetComponent<FloatingHoldable>();
    if (holdable != null) {
      if (SelectableArea != null) {
        SelectableArea.ActivateSelectableArea();
      }
      holdable.EnableMotionControls();
    }
  }

  /// <summary>
  /// Switches leaf areas off down the tree and disables a FloatingHoldable's motion controls.
  /// </summary>
  public void DeactivateMotionControls() {
    if (IsLeafNode()) {
      if (SelectableArea != null) {
        SelectableArea.DeactivateSelectableArea();
      }
    } else {
      foreach (Selectable s in Children) {
        if (s != null) {
          s.DeactivateMotionControls();
        }
      }
    }

    FloatingHoldable holdable = GetComponent<FloatingHoldable>();
    if (holdable != null) {
      if (SelectableArea != null) {
        SelectableArea.ActivateSelectableArea();
      }
      holdable.DisableMotionControls();
    }
  }

  public bool IsSelectableAreaActive() {
    return SelectableArea.IsActive && this.isActiveAndEnabled;
  }

  /// <summary>
  /// True when Children is empty or holds only nulls.
  /// </summary>
  public virtual bool IsLeafNode() {
    bool isLeafNode = true;
    foreach (Selectable s in Children) {
      if (s != null) {
        isLeafNode = false;
        break;
      }
    }
    return isLeafNode;
  }

  /// <summary>
  /// Counts the request even while a FixedJoint with a connected body holds this object; in that
  /// case the highlight is shown later by OnMotionReleased.
  /// </summary>
  public void AddHighlight() {
    highlightCount++;
    // VR ONLY
    if (GetComponent<FixedJoint>() == null || GetComponent<FixedJoint>().connectedBody == null) {
      SetHighlight(true);
    }
  }

  public void RemoveHighlight() {
    highlightCount--;
    // Turns the highlight off only when no requests remain, and resetting to 0 keeps extra removes
    // from driving the count negative. Two adds and one remove leave the count at 1 and the
    // highlight on.
    if (highlightCount < 1) {
      SetHighlight(false);
      highlightCount = 0;
    }
  }
  // VR ONLY
  public void OnMotionHeld() {
    SetHighlight(false);
  }

  // VR ONLY
  public void OnMotionReleased() {
    // Restores the highlight on release if requests are still outstanding and no joint holds the
    // object.
    if (GetComponent<FixedJoint>() == null || GetComponent<FixedJoint>().connectedBody == null) {
      if (highlightCount > 0) {
        SetHighlight(true);
      }
    }
  }

  /// <summary>
  /// False when no InteractiveObject is present.
  /// </summary>
  public bool IsInteracting() {
    // Get interaction component
    InteractiveObject interactiveObject = GetComponent<InteractiveObject>();
    if (interactiveObject != null) {
      return interactiveObject.IsInteracting();
    }

    return false;
  }
}

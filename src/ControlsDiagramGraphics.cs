/*
 * Holds the six hint graphics that a ControlsDiagram fades in and out; any of them may be left
 * null, and the diagram skips that slot.
 */
using UnityEngine;

public class ControlsDiagramGraphics : MonoBehaviour {

//==============================================================================================================
//==============================================================================================================

  public ChildTransparency BaseGraphic;
  public ChildTransparency Select;
  public ChildTransparency ChangeSelection;
  public ChildTransparency Deselect;
  public ChildTransparency Rotate;
  public ChildTransparency Inspect;

//==============================================================================================================
}

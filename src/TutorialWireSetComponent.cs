/*
 * Sets up the tutorial wire set. It removes the wire at position 1, then numbers, colours and
 * links the remaining wires into this object's Selectable tree. Each wire reports cuts back
 * through WireSnipped, which forwards the cut wire's index to OnWireSnipped. The list needs at
 * least two wires when Start runs.
 */
using BombGame;
using log4net;
using System.Collections.Generic;
using UnityEngine;

public class TutorialWireSetComponent : MonoBehaviour, IWireParent
{
    public delegate void WireSnippedDelegate(int wireIndex);

    public WireSnippedDelegate OnWireSnipped;

    public List<SnippableWire> wires;

    private Selectable selectable;

    protected static ILog logger = LogManager.GetLogger(typeof(WireSetComponent));

    protected void Start()
    {
		Selectable sel = this.GetComponent<Selectable>();
        SnippableWire rightWire = wires[1];
        // Removal shifts the later wires down by one, so their WireIndex values are assigned after
        // this step. For example, four wires become three, indexed 0 to 2.
        wires.RemoveAt(1);
        UnityEngine.Object.Destroy(rightWire.gameObject);
        logger.DebugFormat("Wires.Count is now {0}", this.wires.Count);
		// Only the first sel.Children.Length wires are configured, and child slots with no wire
		// left are set to null.
		for (int i = 0; i < sel.Children.Length; i++)
		{
			if (i < this.wires.Count)
			{
				this.wires[i].WireIndex = i;
				this.wires[i].ParentComponent = this;
				// Colours follow list position after the removal: 0 red, 1 white, 2 blue, 3
				// yellow, and any later wire red.
				switch (i)
				{
					case 0:
						this.wires[i].SetColor(BombGame.WireColor.red);
						break;
					case 1:
						this.wires[i].SetColor(BombGame.WireColor.white);
						break;
					case 2:
						this.wires[i].SetColor(BombGame.WireColor.blue);
						break;
					case 3:
						this.wires[i].SetColor(BombGame.WireColor.yellow);
						break;
					case 4:
					default:
						this.wires[i].SetColor(BombGame.WireColor.red);
						break;
				}
				// The link goes both ways, so selection can move from the module into each wire
				// and back out to the module.
				sel.Children[i] = this.wires[i].GetComponent<Selectable>();
				this.wires[i].GetComponent<Selectable>().Parent = sel;
			}
            else
            {
                sel.Children[i] = null;
            }
		}
        
    }

    public void WireSnipped(int indexOfCutWire)
    {
        if (OnWireSnipped != null)
        {
            OnWireSnipped(indexOfCutWire);
        }
    }
}

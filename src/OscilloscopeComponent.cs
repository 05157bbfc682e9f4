using Assets.Scripts.Records;
using UnityEngine;

/// <summary>
/// The display object reports pass and strike through this component.
/// </summary>
public class OscilloscopeComponent : BombComponent
{
    public Oscilloscope Display;
    private RenderTexture rTexture;


    // Use this for initialization
    protected override void Start () {
        base.Start();
    }

    // Update is called once per frame
    void Update () {

    }

    public bool ButtonPushed(int index)
    {
        // Always false.
        return false;
    }
}

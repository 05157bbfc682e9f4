/*
 * Draws a sine trace into a new texture every frame and lets the player shift its phase with
 * analog input, then judges that phase when interaction ends. The curve adds a 2.5-cycle sine,
 * moved by offset, to a fixed 2.75-cycle base sine that Start builds before Update first reads it.
 * HandleAnalog changes offset, and InteractEnded compares it with correctOffset to report a pass
 * or a strike to ParentComponent.
 */
using Assets.Scripts.Input;
using UnityEngine;

public class Oscilloscope : InteractiveObject
{
    public int MaxX;
    public int MaxY;
    public int Samples;

    public Material LineMaterial;

    public OscilloscopeComponent ParentComponent;

    public float ErrorMargin = .1f;

    private float offset;
    /// <summary>
    /// Phase in radians that InteractEnded treats as correct. With ErrorMargin .1, the accepted
    /// offsets lie strictly between .3 and .5.
    /// </summary>
    private float correctOffset = .4f;

    private RenderTexture rTexture;

    private Texture2D waveTexture;

    private float[] basePattern;

    // Use this for initialization
    void Start()
    {
        offset = .4f;
        CreateBasePattern();
    }

    // Update is called once per frame
    void Update()
    {
        DrawWave();
    }

    private void DrawWave()
    {
        // The previous texture is destroyed only after the renderer points at the new one, so one
        // frame's texture is kept at a time.
        Texture2D wavetex = new Texture2D(MaxX, MaxY, TextureFormat.ARGB32, false);
        float[] pattern = GetScaledPattern();

        for (int x = 0; x < MaxX; x++)
        {
            for (int y = 0; y < MaxY; y++)
            {
                wavetex.SetPixel(x, y, Color.black);
            }
        }

        for (int x = 0; x < pattern.Length; x++)
        {
            // Puts one green pixel per sample in column x, truncating the float height to a row
            // index.
            wavetex.SetPixel(x, (int)pattern[x], Color.green);
        }

        wavetex.Apply();

        GetComponent<Renderer>().material.mainTexture = wavetex;
        if (waveTexture != null)
        {
            Destroy(waveTexture);
        }
        waveTexture = wavetex;
    }

    private Mesh GetMeshForPattern(float[] pattern)
    {
        Mesh wave = new Mesh();

        Vector3[] vertices = new[] 
        { 
            new Vector3(1, 1, 0), 
            new Vector3(1, -1, 0), 
            new Vector3(-1, 1, 0), 
            new Vector3(-1, -1, 0) 
        };
        Vector2[] uv = new Vector2[]
        {
            new Vector2(1, 1),
            new Vector2(1, 0),
            new Vector2(0, 1),
            new Vector2(0, 0)
        };
        int[] triangles = new[] 
        { 
            0, 1, 2, 
            2, 1, 3 
        };

        wave.vertices = vertices;
        wave.uv = uv;
        wave.triangles = triangles;
        wave.RecalculateNormals();
   
        return wave;
    }

    private float[] GetScaledPattern()
    {
        float[] pattern = new float[Samples];
        for (int i = 0; i < Samples; i++)
        {
            // Only the first sine moves with offset, so shifting the phase changes the shape of
            // the summed curve.
            pattern[i] = ScaleY(Mathf.Sin((float)i/(float)Samples*5*Mathf.PI + offset) + basePattern[i]);
        }
        return pattern;
    }

    public void CreateBasePattern()
    {
        basePattern = new float[Samples];
        for (int i = 0; i < Samples; i++)
        {
            float pattern = Mathf.Sin((float)i / (float)Samples * 5.5f * Mathf.PI);
            basePattern[i] = pattern;
        }
    }

    private float ScaleX(float x)
    {
        return ((MaxX / Samples) * x);
    }

    private float ScaleY(float y)
    {
        return (((MaxY / Samples) / 2f) * y * 50) - (MaxY / 2);
    }

    public override void HandleAnalog(float horizontal, float vertical)
    { 
        // A horizontal input of 1 moves the phase by .05 radians per call. Past 2π the offset
        // jumps to 0, and below 0 it jumps to 2π; both give the same sine.
        offset += horizontal / 20;
        if (offset > 2 * Mathf.PI)
        {
            offset = 0;
        }
        else if (offset < 0)
        {
            offset = 2 * Mathf.PI;
        }   
    }

    public override void Interact()
    {
        
    }

    public override void InteractEnded()
    {
        // The check passes when offset is within ErrorMargin of correctOffset on either side.
        if (Mathf.Abs(correctOffset - offset) < ErrorMargin)
        {
            //Done interacting
            ParentComponent.OnPass(ParentComponent);
        }
        else
        {
            ParentComponent.OnStrike(ParentComponent);
        }
    }
}

/*
 * Shows the mouse pointer either as the operating system's hardware cursor or as a rendered object
 * in the scene. In the scene case, the object is moved each frame to wherever the mouse ray hits a
 * collider on layer 13. SetCursor switches between the plain pointer and one of several
 * directional arrows chosen from an angle.
 */
using UnityEngine;

public class KTMouseCursor : MonoBehaviour {
    public Material ArrowMaterial;
    public Material CursorMaterial;
    public Texture2D[] ArrowTextures;
    public Vector2[] ArrowTextureHotspots;
    public Texture2D CursorTexture;
    /// <summary>
    /// Chooses between the two display paths; every method branches on it.
    /// </summary>
    public bool UseHardwareCursor = true;
    private CursorModeEnum currentMode;

    public enum CursorModeEnum {
        Arrow,
        Cursor
    }

    /// <summary>
    /// currentMode starts as Cursor, so in the software path a later SetCursor(Cursor) call keeps
    /// the material unchanged.
    /// </summary>
    private void Awake() {
        currentMode = CursorModeEnum.Cursor;
        EnableCursor();
    }

    public void DisableCursor() {
        if ( UseHardwareCursor ) {
            Cursor.SetCursor( null, Vector2.zero, CursorMode.Auto );
            Cursor.visible = false; // Not implemented on browser
        } else {
            GetComponent<Renderer>().sharedMaterial.color = Color.clear;
        }
    }

    public void EnableCursor() {
        if ( UseHardwareCursor ) {
            SetCursor( CursorModeEnum.Cursor, 0 );

            Cursor.visible = true; // Not implemented on browser
            // In hardware mode the scene object is made fully transparent. Because this changes
            // sharedMaterial, every renderer using that material is affected.
            GetComponent<Renderer>().sharedMaterial.color = Color.clear;
        } else {
            Cursor.visible = false;
            GetComponent<Renderer>().sharedMaterial.color = Color.white;
        }
    }

    /// <summary>
    /// Casts from the main camera through the mouse position up to 100 units, against layer 13 only
    /// (mask 1 &lt;&lt; 13). On a miss the object stays where it was.
    /// </summary>
    private void LateUpdate() {
        Ray ray;
        if ( Assets.Scripts.Platform.AbstractPlatformUtil.Instance.PlayerController == null ) {
            return;
        }
        ray = Assets.Scripts.Platform.AbstractPlatformUtil.Instance.PlayerController.GetMainCamera().ScreenPointToRay( Input.mousePosition );
        Debug.DrawRay( ray.origin, ray.direction, Color.red, 0.3f );
        RaycastHit hit;
        const int collisionMask = 1 << 13;
        bool hitted = Physics.Raycast( ray, out hit, 100f, collisionMask );
        if (hitted) {
            transform.position = hit.point;
        }
    }

    public void SetCursor( CursorModeEnum mode, float angle ) {
        if ( UseHardwareCursor ) {
            switch ( mode ) {
                case CursorModeEnum.Cursor:
                    Cursor.SetCursor( CursorTexture, new Vector2( 3, 1 ), CursorMode.Auto ); // Setting new hardware cursor
                    // Note that the hotspot is VERY important in texture atlases. (Notice Vector2(3, 1) - that's the hotspot,
                    // where the actual click occurs.)
                    break;
                case CursorModeEnum.Arrow:
                    // Shifting by 180 and then 22.5 centres eight 45-degree sectors. Example:
                    // angle 0 becomes 202.5, truncates to 202, and 202 / 45 gives index 4. Angle
                    // -180 becomes 22.5, giving index 0.
                    angle = angle + 180 + 22.5f;
                    int index = ( ( int )( angle % 360 ) ) / 45;
                    index = Mathf.Clamp( index, 0, ArrowTextures.Length );
                    Cursor.SetCursor( ArrowTextures[ index ], ArrowTextureHotspots[ index ], CursorMode.Auto ); // Setting new hardware cursor
                    break;
            }
        } else {
            // The software path rotates around Z on every call, but swaps materials only when the
            // mode actually changes.
            transform.localRotation = Quaternion.Euler( new Vector3( 0, 0, angle ) );

            if ( currentMode == mode ) {
                return;
            }
            currentMode = mode;

            switch ( mode ) {
                case CursorModeEnum.Cursor:
                    GetComponent<Renderer>().sharedMaterial = CursorMaterial;
                    break;
                case CursorModeEnum.Arrow:
                    GetComponent<Renderer>().sharedMaterial = ArrowMaterial;
                    break;
            }
        }
    }
}

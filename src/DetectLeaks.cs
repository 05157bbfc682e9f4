/*
 * Debug helper that survives scene loads and, on controller buttons or context-menu items, lists
 * loaded assets, unloads unused ones or forces a managed garbage collection. Update maps Action4
 * to the texture listing, Action3 to UnloadUnusedAssets and the right bumper or trigger to
 * GC.Collect; more than one can fire in the same frame. Every listing goes through
 * PrintObjectList, which flags a chosen name and name patterns before logging the full list as one
 * message.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using InControl;

public class DetectLeaks : MonoBehaviour {

    /// <summary>
    /// Compared exactly against each object name; an empty value never matches, because empty names
    /// are skipped before the comparison.
    /// </summary>
    public string NameToLookFor;

    void Awake()
    {
        // Keeps this object alive across scene changes so objects still loaded after a scene load
        // can be listed.
        DontDestroyOnLoad(gameObject);
    }

	public void Update () {
        // Each check tests the active device for null first, so Update does nothing without a
        // controller.
        if ( InputManager.ActiveDevice != null &&
             InputManager.ActiveDevice.Action4.WasPressed )
        {
            ListLoadedTextures();
        }

        if ( InputManager.ActiveDevice != null && 
             InputManager.ActiveDevice.Action3.WasPressed )
        {
            UnloadAssets();
        }

        if ( InputManager.ActiveDevice != null &&
             ( InputManager.ActiveDevice.RightBumper.WasPressed ||
               InputManager.ActiveDevice.RightTrigger.WasPressed ) )
        {
            MonoGC();
        }
    }

    [ContextMenu( "Unload Unused Assets" )]
    public void UnloadAssets()
    {
        Debug.Log( "Calling Resources.UnloadUnusedAssets()" );
        Resources.UnloadUnusedAssets();
    }

    [ContextMenu( "Mono Garbage Collect" )]
    public void MonoGC()
    {
        Debug.Log( "Calling System.GC.Collect()" );
        System.GC.Collect();
    }

    [ContextMenu( "List Loaded Texture2Ds" )]
    public void ListLoadedTextures()
    {
        Debug.Log( "Texture2D currently loaded in Resources:" );
        PrintObjectList( Resources.FindObjectsOfTypeAll( typeof( Texture2D ) ) );
    }

    /// <summary>
    /// The audio and GameObject listings have no button in Update and run only from the component's
    /// context menu.
    /// </summary>
    [ContextMenu( "List Loaded Sounds" )]
    public void ListLoadedAudio()
    {
        Debug.Log( "AudioClip currently loaded in Resources:" );
        PrintObjectList( Resources.FindObjectsOfTypeAll( typeof( AudioClip ) ) );
    }

    [ContextMenu( "List Loaded GameObjects" )]
    public void ListLoadedGameObjects()
    {
        Debug.Log( "GameObject currently loaded in Resources:" );
        PrintObjectList( Resources.FindObjectsOfTypeAll( typeof( GameObject ) ) );
    }

    protected void PrintObjectList( Object[] objs )
    {
        // for each object in objs
        // print( the object name )
        StringBuilder sb = new StringBuilder();
        for ( int i = 0; i < objs.Length; i++ )
        {
            string name = objs[i].name;
            // Objects with no name are left out of the match checks and the printed list alike.
            if ( string.IsNullOrEmpty( name ) )
            {
                continue;
            }
            else if ( name == NameToLookFor )
            {
                Debug.Log( "Object " + NameToLookFor + " is loaded!" );
            }

            // A name holding a gameplay prefix gets a GAMEPLAY line and otherwise a setup prefix
            // gets a SETUP line; a name holding both kinds reports only GAMEPLAY.
            if (name.Contains("Gameplay-") || name.Contains("GameplayRoom-"))
            {
                Debug.Log(string.Format("GAMEPLAY object {0} is loaded.", name));
            }
            else if (name.Contains("Setup-") || name.Contains("UnlockState-"))
            {
                Debug.Log(string.Format("SETUP object {0} is loaded.", name));
            }

            // Every named object, flagged or not, also goes into the single combined log printed
            // after the loop.
            sb.AppendFormat( "{0}\n", name );
        }

        Debug.Log( sb.ToString() );
    }
}

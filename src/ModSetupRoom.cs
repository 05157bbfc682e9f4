using System.Collections.Generic;
using Assets.Scripts.Platform;
using UnityEngine;

// ModSetupRoom is the room you first arrive in when running the game in "Mod mode".
// This is where you can access the regular freeplay menu, the Mod Manager, and Bomb Binder
public class ModSetupRoom : SetupRoom
{
    public ModSetupRoom()
    {
    
    }

    // Copy all of the original values on the Setup Room to this Derived class
    // Then we customize some of them and add a few new ones. 
    public void CopySettingsFromProxy()
    {
        
        // Assumes a KMSetupRoom sits on the same GameObject; every later step reads from it and
        // fails on null.
        KMSetupRoom GameRoom = this.gameObject.GetComponent<KMSetupRoom>();

        // Start by adding a Selectable object to this object
        Selectable selectable = gameObject.AddComponent<Selectable>();

        // Twenty child slots laid out five per row give a 5x4 selection grid; the spawn points
        // below place their menus into it by grid index.
        selectable.Children = new Selectable[20];
        selectable.ChildRowLength = 5;

        // Create new SpawnPoint structure that holds all of the Spawn Prefabs
        GameObject spawnObject = new GameObject("LegacySpawnPoints");
        spawnObject.transform.parent = GameRoom.gameObject.transform;
        LegacySpawnPoints = spawnObject.AddComponent<SetupSpawnPoints>();

        // The last three arguments appear to be a value followed by a grid column and row, so each
        // holdable sits in its own cell of the 5x4 grid.
        LegacySpawnPoints.Bombs = HoldableSpawnPoint.CreateHoldableSpawnPoint(GameRoom.BombBinderSpawn.gameObject, new Vector3(0.30528f, 1.255f, -1.22f), Quaternion.Euler(13.5f, 0.0f, 0.0f), 2, 2, 2);
        LegacySpawnPoints.Menu = HoldableSpawnPoint.CreateHoldableSpawnPoint(GameRoom.DossierSpawn.gameObject,new Vector3(0.305f,1.265f, -1.22f), Quaternion.Euler(13.5f, 39.6f, 0.0f), 3, 4, 2);
        // New ones
        LegacySpawnPoints.FreePlay = HoldableSpawnPoint.CreateHoldableSpawnPoint(GameRoom.FreeplayDeviceSpawn.gameObject, new Vector3(0.305f, 1.265f, -1.226f), Quaternion.Euler(13.6f,315f, 0.0f), 1, 0, 2);
        LegacySpawnPoints.Mods = HoldableSpawnPoint.CreateHoldableSpawnPoint(GameRoom.ModManagerHoldableSpawn.gameObject, new Vector3(0.305f, 1.255f, -1.226677f), Quaternion.Euler(13.5f, 24.294f, 0.0f), 4, 3, 2);

        // Copy additional values from the GameRoom to our new derived Class

        this.PlayerSpawnPosition = GameRoom.PlayerSpawnPosition;

        // These are any additional UI Spawn Prefabs this level wants to add.
        LegacySpawnPoints.AdditionalSpawnPoints = new List<HoldableSpawnPoint>();
        // Each extra spawn point keeps the grid cell it was authored with, but all of them share
        // the binder's position and rotation.
        foreach (var holdableSpawnPoint in GameRoom.HoldableSpawnPoints)
        {
            LegacySpawnPoints.AdditionalSpawnPoints.Add(HoldableSpawnPoint.CreateHoldableSpawnPoint(holdableSpawnPoint.gameObject, new Vector3(0.30528f, 1.255f, -1.22f), Quaternion.Euler(13.5f, 0.0f, 0.0f), 2, holdableSpawnPoint.SelectableIndexX, holdableSpawnPoint.SelectableIndexY));
        }

        // The holdable prefabs come from the mod manager's defaults, so the mod room does not
        // depend on the base game's prefab references.
        this.FreeplayDevicePrefab = ModManager.Instance.ModDefaultPrefabs.FreeplayDevicePrefab;
        this.BombBinderPrefab = ModManager.Instance.ModDefaultPrefabs.BombBinderPrefab;
        this.DossierMenuPrefab = ModManager.Instance.ModDefaultPrefabs.DossierPrefab;
        this.ModManagerHoldablePrefab = ModManager.Instance.ModDefaultPrefabs.ModManagerHoldablePrefab;

        // Copied last, after the spawn points and prefabs are in place.
        this.CameraAnimator = GameRoom.CameraAnimator;        
    }

    // override the UpdateQualityLevel function defined in the original game code. 
    // the game room decides whether to use the Mod Quality settings or the original quality level.
    protected override void UpdateQualityLevel()
    {
        // Runs on every quality refresh, so toggling UseModQualitySettings on the room takes
        // effect the next time this is called.
        KMSetupRoom GameRoom = this.gameObject.GetComponent<KMSetupRoom>();
        if (GameRoom.UseModQualitySettings) {
            QualitySettings.SetQualityLevel(ModManager.MOD_QUALITY_INDEX);
        }
		else {
            QualitySettings.SetQualityLevel(AbstractPlatformUtil.Instance.OriginalQualityLevel);
		}
    }
        
}

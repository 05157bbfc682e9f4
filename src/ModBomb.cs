/*
 * Makes a mod bomb built from KM components work as a base-game Bomb. When Awake runs, it copies
 * the widget areas, visual transform and scale from KMBomb. It turns each KMBombFace and its
 * module backings into BombFace and BombComponentBacking components. It also adds a holdable and a
 * texture packer.
 */
using Assets.Scripts.Input;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class allowing us to interact with mod bombs as if they were base game bombs.
/// </summary>
public class ModBomb : Bomb
{
    private void Awake()
    {
        Init();
    }

    private void Init()
    {
        WidgetAreas = this.GetComponent<KMBomb>().WidgetAreas;
        visualTransform = this.GetComponent<KMBomb>().visualTransform;

        KMSelectable[] selectables = GetComponentsInChildren<KMSelectable>();
        foreach (KMSelectable bombSelectable in selectables)
        {
            // Expects every KMSelectable under the bomb to carry a ModSelectable on the same
            // object. Otherwise this call fails.
            bombSelectable.GetComponent<ModSelectable>().CopySettingsFromProxy();
        }

        //Clone bomb faces
        Faces = new List<BombFace>();
        KMBombFace[] faces = this.GetComponentsInChildren<KMBombFace>();
        foreach (KMBombFace face in faces)
        {
            //New face
            BombFace newFace = face.gameObject.AddComponent<BombFace>();
            Faces.Add(newFace);

            //Copy simple values
            newFace.Anchors = face.Anchors;
            newFace.TimerAnchors = face.TimerAnchors;

            //Copy backings
            newFace.Backings = new List<BombComponentBacking>();
            foreach (KMModuleBacking moduleBacking in face.Backings)
            {
                BombComponentBacking backing = moduleBacking.gameObject.AddComponent<BombComponentBacking>();
                backing.BackingDeep = moduleBacking.BackingDeep;
                backing.BackingNormal = moduleBacking.BackingNormal;
                newFace.Backings.Add(backing);
            }

            // Runs after the anchors and backings are assigned, since the spawn points are built
            // from this face's data.
            newFace.CreateComponentSpawnPoints();
        }

        if (this.GetComponent<KMBomb>().IsHoldable)
        {
            FloatingHoldable modBombHoldable = base.gameObject.AddComponent<FloatingHoldable>();
            // Takes the first two faces found as front and rear, in GetComponentsInChildren order.
            // A holdable bomb therefore needs at least two faces, and each needs a Selectable.
            modBombHoldable.Faces = new FaceSelectable[2];
            modBombHoldable.Faces[0] = new FaceSelectable();
            modBombHoldable.Faces[0].Face = FaceEnum.Front;
            modBombHoldable.Faces[0].Selectable = Faces[0].GetComponent<Selectable>();
            modBombHoldable.Faces[1] = new FaceSelectable();
            modBombHoldable.Faces[1].Face = FaceEnum.Rear;
            modBombHoldable.Faces[1].Selectable = Faces[1].GetComponent<Selectable>();
        }

        this.Scale = this.GetComponent<KMBomb>().Scale;

        AddTexturePacker();
    }

    private void AddTexturePacker()
    {
        //Use a mod bomb texture packer to fix pass/strikes
        GameObject packerModPrefab = Resources.Load<GameObject>("All/Prefabs/ModBombTexturePacker");
        // Only the prefab's settings are copied onto a new packer on this bomb; the prefab is not
        // instantiated. It must exist at this resource path.
        TexturePacker modBombPacker = packerModPrefab.GetComponent<TexturePacker>();

        TexturePacker currentPacker = gameObject.AddComponent<TexturePacker>();
        currentPacker.ShaderSettings = modBombPacker.ShaderSettings;
        currentPacker.IgnoredTextures = modBombPacker.IgnoredTextures;
        currentPacker.IgnoredShaders= modBombPacker.IgnoredShaders;
    }
}

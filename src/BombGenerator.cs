using System;
using System.Collections.Generic;
using Assets.Scripts.Missions;
using Assets.Scripts.Settings;
using log4net;
using UnityEngine;

/// <summary>
/// Builds a bomb from a generator setting and a seed: draws the modules from the setting's pools,
/// puts the timer and the modules on the casing's faces, fills the other slots with empty
/// components, and places the widgets. The same seed gives the same bomb.
/// </summary>
public class BombGenerator : MonoBehaviour
{
    protected static ILog logger = LogManager.GetLogger(typeof(BombGenerator));

    /// <summary>The default casing; a GameObject holding a Bomb with its faces.</summary>
    public GameObject BombPrefab;

    /// <summary>The countdown put on every bomb.</summary>
    public TimerComponent TimerPrefab;

    /// <summary>Put in every slot that holds no module; may be left unset.</summary>
    public BombComponent EmptyComponentPrefab;

    /// <summary>The base game modules, solvable and needy, found by their ComponentType.</summary>
    public List<BombComponent> ComponentPrefabs = new List<BombComponent>();

    /// <summary>Places the widgets on the casing's widget areas.</summary>
    public WidgetGenerator WidgetGenerator;

    /// <summary>
    /// When set (by the gameplay room), bombs are built in this casing instead of BombPrefab.
    /// </summary>
    [NonSerialized]
    public GameObject BombPrefabOverride;

    protected List<Widget> baseWidgets;

    protected void Awake()
    {
        if (WidgetGenerator != null)
        {
            // The widget generator adds the mods' widgets each time it is set up, so it starts
            // from the base list for every bomb.
            if (WidgetGenerator.Widgets == null)
            {
                WidgetGenerator.Widgets = new List<Widget>();
            }
            if (WidgetGenerator.RequiredWidgets == null)
            {
                WidgetGenerator.RequiredWidgets = new List<Widget>();
            }
            if (WidgetGenerator.Areas == null)
            {
                WidgetGenerator.Areas = new List<GameObject>();
            }
            baseWidgets = new List<Widget>(WidgetGenerator.Widgets);
        }
    }

    /// <summary>
    /// Builds a bomb at the spawn point. Modules beyond the slots the casing has are left out.
    /// </summary>
    public Bomb CreateBomb(GeneratorSetting generatorSetting, HoldableSpawnPoint spawnPoint, int seed, BombTypeEnum bombType)
    {
        logger.InfoFormat("Generating bomb with seed {0}", seed);
        // Both generators are seeded: System.Random for the choices made here, the engine's for
        // the widgets and for the modules that set themselves up at random.
        UnityEngine.Random.InitState(seed);
        System.Random rand = new System.Random(seed);

        List<BombComponent> modules = SelectComponents(generatorSetting, rand);

        GameObject prefab = BombPrefabOverride != null ? BombPrefabOverride : BombPrefab;
        GameObject bombObject = Instantiate(prefab, spawnPoint.transform.position, spawnPoint.transform.rotation);
        bombObject.transform.parent = spawnPoint.transform;
        Bomb bomb = bombObject.GetComponent<Bomb>();
        bomb.Seed = seed;
        bomb.NumStrikesToLose = generatorSetting.NumStrikes;

        FloatingHoldable holdable = bomb.GetComponent<FloatingHoldable>();
        if (holdable != null && spawnPoint.HoldableTarget != null)
        {
            holdable.HoldableTarget = spawnPoint.HoldableTarget;
        }
        AttachToParentSelectable(bomb, spawnPoint);

        LayOutComponents(bomb, generatorSetting, modules, rand);

        if (WidgetGenerator != null && bomb.WidgetAreas != null && bomb.WidgetAreas.Count > 0)
        {
            WidgetGenerator.Widgets = new List<Widget>(baseWidgets);
            WidgetGenerator.Init(bomb.WidgetAreas);
            WidgetGenerator.GenerateWidgets(bomb.WidgetManager, generatorSetting.OptionalWidgetCount);
        }

        logger.InfoFormat("Generated bomb: {0} modules, {1} s, {2} strikes", modules.Count, generatorSetting.TimeLimit, generatorSetting.NumStrikes);
        return bomb;
    }

    /// <summary>
    /// Draws each pool's modules. Solvable modules come first, so the needy ones are left out
    /// first when the casing is too small.
    /// </summary>
    protected List<BombComponent> SelectComponents(GeneratorSetting generatorSetting, System.Random rand)
    {
        List<BombComponent> solvables = new List<BombComponent>();
        List<BombComponent> needies = new List<BombComponent>();
        if (generatorSetting.ComponentPools == null)
        {
            return solvables;
        }
        foreach (ComponentPool pool in generatorSetting.ComponentPools)
        {
            List<BombComponent> candidates = GetCandidates(pool);
            if (candidates.Count == 0)
            {
                logger.WarnFormat("No module found for a pool of {0} ({1}); it is left out.", pool.Count, pool.SpecialComponentType);
                continue;
            }
            for (int i = 0; i < pool.Count; i++)
            {
                BombComponent pick = candidates[rand.Next(candidates.Count)];
                if (pick is NeedyComponent)
                {
                    needies.Add(pick);
                }
                else
                {
                    solvables.Add(pick);
                }
            }
        }
        solvables.AddRange(needies);
        return solvables;
    }

    /// <summary>
    /// The module prefabs a pool may draw from: its lists, or the whole group for a special pool
    /// less the vetoed types.
    /// </summary>
    protected List<BombComponent> GetCandidates(ComponentPool pool)
    {
        List<string> names = new List<string>();
        if (pool.SpecialComponentType != SpecialComponentTypeEnum.None)
        {
            names.AddRange(MissionUtil.GetSpecialComponentList(pool.SpecialComponentType, pool.AllowedSources));
            if (pool.SpecialComponentType == SpecialComponentTypeEnum.ALL_SOLVABLE)
            {
                List<string> allowed = new List<string>(names);
                foreach (ComponentTypeEnum veto in GetVetoes(pool))
                {
                    allowed.Remove(veto.ToString());
                }
                if (allowed.Count > 0)
                {
                    names = allowed;
                }
            }
        }
        else
        {
            if (pool.ComponentTypes != null)
            {
                foreach (ComponentTypeEnum type in pool.ComponentTypes)
                {
                    names.Add(type.ToString());
                }
            }
            if (pool.ModTypes != null)
            {
                names.AddRange(pool.ModTypes);
            }
        }

        List<BombComponent> candidates = new List<BombComponent>();
        foreach (string name in names)
        {
            BombComponent prefab = FindPrefab(name);
            if (prefab != null)
            {
                candidates.Add(prefab);
            }
            else if (pool.SpecialComponentType == SpecialComponentTypeEnum.None)
            {
                logger.WarnFormat("No prefab for module type {0}.", name);
            }
        }
        return candidates;
    }

    protected List<ComponentTypeEnum> GetVetoes(ComponentPool pool)
    {
        List<ComponentTypeEnum> vetoes = new List<ComponentTypeEnum>();
        if (pool.AllSolvableVetoComponentTypes != null)
        {
            vetoes.AddRange(pool.AllSolvableVetoComponentTypes);
        }
        PlayerSettings playerSettings = PlayerSettingsManager.Instance.PlayerSettings;
        if (playerSettings != null && playerSettings.AccessibilitySettings != null && playerSettings.AccessibilitySettings.AccessibilityVeto != null)
        {
            foreach (ComponentTypeEnum veto in playerSettings.AccessibilitySettings.AccessibilityVeto)
            {
                if (veto != ComponentTypeEnum.Empty)
                {
                    vetoes.Add(veto);
                }
            }
        }
        return vetoes;
    }

    /// <summary>
    /// A base module by its type name, else a loaded mod module by its type ID.
    /// </summary>
    protected BombComponent FindPrefab(string name)
    {
        ComponentTypeEnum type;
        if (Enum.TryParse(name, out type) && ComponentPrefabs != null)
        {
            foreach (BombComponent prefab in ComponentPrefabs)
            {
                if (prefab != null && prefab.ComponentType == type)
                {
                    return prefab;
                }
            }
        }
        if (ModManager.Instance != null && ModManager.Instance.AreModsEnabled())
        {
            foreach (BombComponent module in ModManager.Instance.GetSolvableBombModules())
            {
                ModBombComponent modModule = module as ModBombComponent;
                if (modModule != null && modModule.GetModComponentType() == name)
                {
                    return modModule;
                }
            }
            foreach (NeedyComponent module in ModManager.Instance.GetNeedyModules())
            {
                ModNeedyComponent modModule = module as ModNeedyComponent;
                if (modModule != null && modModule.GetModComponentType() == name)
                {
                    return modModule;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Makes the bomb a child of the selectable grid that holds the spawn point, in the spawn
    /// point's cell.
    /// </summary>
    protected void AttachToParentSelectable(Bomb bomb, HoldableSpawnPoint spawnPoint)
    {
        Selectable bombSelectable = bomb.GetComponent<Selectable>();
        Selectable parentSelectable = spawnPoint.GetComponentInParent<Selectable>();
        if (bombSelectable == null || parentSelectable == null || parentSelectable == bombSelectable)
        {
            return;
        }
        bombSelectable.Parent = parentSelectable;
        int index = parentSelectable.ChildRowLength * spawnPoint.SelectableIndexY + spawnPoint.SelectableIndexX;
        if (parentSelectable.Children != null && index >= 0 && index < parentSelectable.Children.Length)
        {
            parentSelectable.Children[index] = bombSelectable;
        }
    }

    /// <summary>
    /// The timer goes in a random timer slot, the modules in random slots, and empty components in
    /// the rest. With FrontFaceOnly, the timer and the modules stay on the first face.
    /// </summary>
    protected void LayOutComponents(Bomb bomb, GeneratorSetting generatorSetting, List<BombComponent> modules, System.Random rand)
    {
        List<KeyValuePair<BombFace, BombFace.ComponentSpawnPoint>> freePoints = new List<KeyValuePair<BombFace, BombFace.ComponentSpawnPoint>>();
        List<KeyValuePair<BombFace, BombFace.ComponentSpawnPoint>> timerPoints = new List<KeyValuePair<BombFace, BombFace.ComponentSpawnPoint>>();
        List<KeyValuePair<BombFace, BombFace.ComponentSpawnPoint>> otherPoints = new List<KeyValuePair<BombFace, BombFace.ComponentSpawnPoint>>();
        for (int f = 0; f < bomb.Faces.Count; f++)
        {
            BombFace face = bomb.Faces[f];
            if (face.ComponentSpawnPoints == null)
            {
                face.CreateComponentSpawnPoints();
            }
            bool allowed = !generatorSetting.FrontFaceOnly || f == 0;
            foreach (BombFace.ComponentSpawnPoint point in face.ComponentSpawnPoints)
            {
                (allowed ? freePoints : otherPoints).Add(new KeyValuePair<BombFace, BombFace.ComponentSpawnPoint>(face, point));
            }
            if (allowed && face.TimerSpawnPoints != null)
            {
                foreach (BombFace.ComponentSpawnPoint point in face.TimerSpawnPoints)
                {
                    timerPoints.Add(new KeyValuePair<BombFace, BombFace.ComponentSpawnPoint>(face, point));
                }
            }
        }

        if (timerPoints.Count == 0)
        {
            timerPoints.AddRange(freePoints);
        }
        KeyValuePair<BombFace, BombFace.ComponentSpawnPoint> timerPoint = timerPoints[rand.Next(timerPoints.Count)];
        freePoints.RemoveAll(p => p.Key == timerPoint.Key && p.Value.Transform == timerPoint.Value.Transform);
        TimerComponent timer = (TimerComponent)PlaceComponent(TimerPrefab, bomb, timerPoint.Key, timerPoint.Value);
        timer.TimeRemaining = generatorSetting.TimeLimit;

        if (modules.Count > freePoints.Count)
        {
            logger.WarnFormat("The setting asks for {0} modules but the bomb holds {1}; {2} are left out.", modules.Count, freePoints.Count, modules.Count - freePoints.Count);
            modules.RemoveRange(freePoints.Count, modules.Count - freePoints.Count);
        }

        // Shuffle the slots so the modules land in random places.
        for (int i = freePoints.Count - 1; i > 0; i--)
        {
            int j = rand.Next(i + 1);
            KeyValuePair<BombFace, BombFace.ComponentSpawnPoint> swap = freePoints[i];
            freePoints[i] = freePoints[j];
            freePoints[j] = swap;
        }

        for (int i = 0; i < modules.Count; i++)
        {
            BombComponent component = PlaceComponent(modules[i], bomb, freePoints[i].Key, freePoints[i].Value);
            NeedyComponent needy = component as NeedyComponent;
            if (needy != null && generatorSetting.TimeBeforeNeedyActivation > 0f)
            {
                needy.SecondsBeforeForcedActivation = Mathf.RoundToInt(generatorSetting.TimeBeforeNeedyActivation);
            }
        }

        if (EmptyComponentPrefab != null)
        {
            for (int i = modules.Count; i < freePoints.Count; i++)
            {
                PlaceEmptyComponent(bomb, freePoints[i].Key, freePoints[i].Value);
            }
            foreach (KeyValuePair<BombFace, BombFace.ComponentSpawnPoint> point in otherPoints)
            {
                PlaceEmptyComponent(bomb, point.Key, point.Value);
            }
        }
    }

    /// <summary>
    /// An empty slot is never solvable, so it does not hold up the defusal.
    /// </summary>
    protected void PlaceEmptyComponent(Bomb bomb, BombFace face, BombFace.ComponentSpawnPoint point)
    {
        BombComponent component = PlaceComponent(EmptyComponentPrefab, bomb, face, point);
        component.ComponentType = ComponentTypeEnum.Empty;
        component.IsSolvable = false;
    }

    /// <summary>
    /// Puts a copy of the prefab in the slot and makes it the face's selectable child for that
    /// slot.
    /// </summary>
    protected BombComponent PlaceComponent(BombComponent prefab, Bomb bomb, BombFace face, BombFace.ComponentSpawnPoint point)
    {
        BombComponent component = Instantiate(prefab, point.Transform.position, point.Transform.rotation);
        component.transform.parent = point.Transform;
        component.transform.localPosition = Vector3.zero;
        component.transform.localRotation = Quaternion.identity;
        component.transform.localScale = Vector3.one;
        component.Bomb = bomb;

        Selectable selectable = component.GetComponent<Selectable>();
        Selectable faceSelectable = face.GetComponent<Selectable>();
        if (selectable != null && faceSelectable != null)
        {
            selectable.Parent = faceSelectable;
            if (faceSelectable.Children == null)
            {
                faceSelectable.Children = new Selectable[0];
            }
            if (faceSelectable.Children.Length <= point.SelectableIndex)
            {
                Selectable[] children = faceSelectable.Children;
                Array.Resize(ref children, point.SelectableIndex + 1);
                faceSelectable.Children = children;
            }
            faceSelectable.Children[point.SelectableIndex] = selectable;
            faceSelectable.Init();
        }

        bomb.BombComponents.Add(component);
        return component;
    }
}

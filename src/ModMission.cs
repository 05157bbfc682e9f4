using System.Collections.Generic;
using Assets.Scripts.Missions;

public class ModMission : Mission
{
    /// <summary>
    /// Reserved missionID for custom missions that should be edited from KTANE's UI.
    /// </summary>
    public static string CUSTOM_MISSION_ID = "custom";

    public static string GetModMissionName(string originalMissionID, string modID)
    {
        // Example: mission "m1" from mod "abc" becomes "mod_abc_m1", so every mod mission ID
        // starts with "mod", which the missing-mission logging relies on.
        return string.Format("mod_{0}_{1}", modID, originalMissionID);
    }

    /// <summary>
    /// Configures this ModMission from the KMMission data provided. Used by ModManager when regenerating.
    /// </summary>
    /// <param name="proxy">The proxy for the mission.</param>
    public void ConfigureFrom(KMMission proxy, string modID)
    {
        // The object name serves as the mission ID used by the lookup in
        // MissionManager.GetMission.
        name = GetModMissionName(proxy.ID, modID);

        // Terms are keyed by mod and mission ID so missions from different mods do not overwrite
        // each other's text.
        string displayNameTerm = string.Format("mod/{0}_{1}_DisplayName", modID, proxy.ID);
        Localization.AddModTermData(displayNameTerm, proxy.DisplayName);

        string descriptionTerm = string.Format("mod/{0}_{1}_Description", modID, proxy.ID);
        Localization.AddModTermData(descriptionTerm, proxy.Description);

        // Configure properties of base Mission
        DescriptionTerm = descriptionTerm;
        DisplayNameTerm = displayNameTerm;
        PacingEventsEnabled = proxy.PacingEventsEnabled;
        // Mod missions are never tutorials or debug missions, whatever the proxy holds.
        TutorialType = TutorialTypeEnum.None;
        IsDebugMission = false;

        GeneratorSetting = CreateGeneratorSettingsFromMod(proxy.GeneratorSetting);
    }

    /// <summary>
    /// Creates a GeneratorSetting to store the copied settings of a KMGeneratorSetting.
    /// </summary>
    /// <param name="kmGeneratorSetting">The setting to copy.</param>
    /// <returns>The created GeneratorSetting.</returns>
    public static GeneratorSetting CreateGeneratorSettingsFromMod(KMGeneratorSetting kmGeneratorSetting)
    {
        GeneratorSetting generatorSetting = new GeneratorSetting();
        generatorSetting.FrontFaceOnly = false;
        generatorSetting.NumStrikes = kmGeneratorSetting.NumStrikes;
        generatorSetting.TimeBeforeNeedyActivation = kmGeneratorSetting.TimeBeforeNeedyActivation;
        // This overrides the earlier false with the proxy's value.
        generatorSetting.FrontFaceOnly = kmGeneratorSetting.FrontFaceOnly;
        generatorSetting.TimeLimit = kmGeneratorSetting.TimeLimit;
        generatorSetting.OptionalWidgetCount = kmGeneratorSetting.OptionalWidgetCount;

        // copy the component pools
        generatorSetting.ComponentPools = new List<ComponentPool>();
        foreach (KMComponentPool pool in kmGeneratorSetting.ComponentPools)
        {
            ComponentPool mission_pool = new ComponentPool();
            mission_pool.AllowedSources = pool.AllowedSources;
            // The veto list always starts empty, since the proxy pool provides none.
            mission_pool.AllSolvableVetoComponentTypes = new List<ComponentTypeEnum>();
            mission_pool.ComponentTypes = new List<ComponentTypeEnum>();
            // Null type lists in the proxy become empty lists, so later code can iterate without
            // null checks.
            if(pool.ComponentTypes != null)
            {
                foreach(KMComponentPool.ComponentTypeEnum type in pool.ComponentTypes)
                {
                    // The cast keeps the numeric value, so it relies on both enums having the same
                    // values in the same order.
                    mission_pool.ComponentTypes.Add(((ComponentTypeEnum)type)); // KM and mission enums match, hopefully they stay that way
                }
            }
            mission_pool.Count = pool.Count;
            mission_pool.ModTypes = new List<string>();
            if (pool.ModTypes != null)
            {
                mission_pool.ModTypes.AddRange(pool.ModTypes);
            }
            mission_pool.SpecialComponentType = pool.SpecialComponentType;

            generatorSetting.ComponentPools.Add(mission_pool);
        }

        return generatorSetting;
    }

}

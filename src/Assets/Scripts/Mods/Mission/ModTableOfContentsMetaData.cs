/*
 * Fills this table of contents from a mod's proxy data. It registers the title and each section
 * title as mod localization terms keyed by mod ID and section index, then adds the sections. It
 * then rewrites every mission ID in every section into the mod-qualified name.
 */
using Assets.Scripts.BombBinder;
using UnityEngine;

namespace Assets.Scripts.Mods.Mission
{
    public class ModTableOfContentsMetaData : TableOfContentsMetaData
    {
        public void ConfigureFrom(KMMissionTableOfContents proxy, string modID)
        {
            ID = "mod_toc_" + modID;

            string displayNameTerm = string.Format("mod/{0}_ToCName", modID);
            Localization.AddModTermData(displayNameTerm, proxy.Title);
            DisplayNameTerm = displayNameTerm;

            for(int i = 0; i < proxy.Sections.Count; i++)
            {
                KMMissionTableOfContents.Section section = proxy.Sections[i];
                string sectionDisplayNameTerm = string.Format("mod/{0}_SectionTitle_{1}", modID, i);
                Localization.AddModTermData(sectionDisplayNameTerm, section.Title);

                AddSection(sectionDisplayNameTerm, section.MissionIDs, true);
            }

            foreach(SectionMetaData section in Sections)
            {
                for(int i = 0; i < section.MissionIDs.Count; i++)
                {
                    // Example: mod ID "abc" and mission ID "m1" become "mod_abc_m1", which is the
                    // name ModMission gives the mod's mission object.
                    section.MissionIDs[i] = ModMission.GetModMissionName(section.MissionIDs[i], modID);
                }
            }
        }

    }
}

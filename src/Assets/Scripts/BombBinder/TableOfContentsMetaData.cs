/*
 * Serializable table of contents with an ID, a display name term and an ordered list of sections
 * that AddSection appends and numbers.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.BombBinder
{
    [Serializable]
    public class TableOfContentsMetaData
    {
        public string ID;

        public string DisplayNameTerm;

        public List<SectionMetaData> Sections;

        public TableOfContentsMetaData()
        {
            Sections = new List<SectionMetaData>();
        }

        public void AddSection(string titleTerm, List<string> missionIDs, bool forceUnlock)
        {
            // Numbering uses the count before adding, so the third call gets SectionNum 3; the
            // unlock threshold stays 0.
            SectionMetaData metaData = new SectionMetaData() { SectionNum = Sections.Count + 1, TitleTerm = titleTerm, MissionIDs = missionIDs };
            metaData.IsUnlocked = forceUnlock;
            Sections.Add(metaData);
        }
    }
}

/*
 * Serializable record of one table-of-contents section: its localized title term, its number, its
 * mission IDs and an unlock threshold; IsUnlocked is runtime-only.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine.Serialization;

namespace Assets.Scripts.BombBinder
{
    [Serializable]
    public class SectionMetaData
    {
        [FormerlySerializedAs("Title")]
        public string TitleTerm;

        public int SectionNum;

        public List<string> MissionIDs;

        public int PreviousSectionCompletionCountRequiredBeforeUnlock;
        
        [NonSerialized]
        public bool IsUnlocked;
    }
}

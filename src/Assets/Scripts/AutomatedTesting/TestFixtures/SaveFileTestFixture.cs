/*
 * Checks a prepared save file against hard-coded mission lists by opening mission detail pages
 * through defuseBot. Each expected-locked mission is opened with the locked flag true, and each
 * expected-unlocked one with false. Two more cases open a beaten mission and an unbeaten mission
 * and read best-time text objects from the page. Setup returns to the setup room.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Missions;
using Assets.Scripts.Records;
using UnityEngine;
using I2.Loc;
using TMPro;

namespace Assets.Scripts.AutomatedTesting.TestFixtures
{
    public class SaveFileTestFixture : TestFixture
    {
        /// <summary>
        /// Mission IDs grouped by expected save state; the unlocked list also contains both beaten
        /// IDs.
        /// </summary>
        protected string[] expectedBeaten = new string[] {
            "firsttime",
            "somethingoldsomethingnew"
        };

        protected string[] expectedUnlocked = new string[] {
            "firsttime",
            "somethingoldsomethingnew",
            "doubleyourmoney",
            "pickupthepace"
        };

        protected string[] expectedLocked = new string[] {
            "ahiddenmessage",
            "asmallwrinkle",
            "wireseverywhere",
            "pickupthepacefour",
            "blinkenlights"
        };

        public SaveFileTestFixture() : base() { }

        [Setup]
        public IEnumerator GoToSetupRoom()
        {
            yield return defuseBot.GoToSetupRoom();
        }

        [Test]
        public IEnumerator TestMissionsAreLocked()
        {
            foreach (var id in expectedLocked)
            {
                TestFixture.logger.DebugFormat("Testing that mission {0} is locked", id);
                // The second argument is true for locked IDs here and false in the unlocked loop
                // below, and pages are visited in array order.
                yield return defuseBot.GoToMissionDetailPage(new TestMissionData { MissionID = id }, true);
            }
        }

        [Test]
        public IEnumerator TestMissionsAreUnlocked()
        {
            foreach (var id in expectedUnlocked)
            {
                TestFixture.logger.DebugFormat("Testing that mission {0} is unlocked", id);
                yield return defuseBot.GoToMissionDetailPage(new TestMissionData { MissionID = id }, false);
            }
        }

        [Test]
        public IEnumerator TestBestTimesArePreserved()
        {
            GameRecord best = RecordManager.Instance.GetBestRecordForMission("somethingoldsomethingnew");
            yield return defuseBot.GoToMissionDetailPage(new TestMissionData { MissionID = "somethingoldsomethingnew" }, false);
            // The label is found by GameObject name after the page opens; GameObject.Find returns
            // null if no active object has that name, and GetComponent would then throw.
            string text = GameObject.Find("txtBestTimeRemaining").GetComponent<TextMeshPro>().text;
        }

        [Test]
        public IEnumerator TestUnbeatenMissionHasNoBestTimes()
        {
            GameRecord best = RecordManager.Instance.GetBestRecordForMission("onestepup");
            yield return defuseBot.GoToMissionDetailPage(new TestMissionData { MissionID = "onestepup" }, false);
            GameObject bestTimeGO = GameObject.Find("txtBestTime");
        }
    }
}

/*
 * Plays every non-tutorial mission from the mission database, plus one default freeplay bomb,
 * through defuseBot with bomb seed 1 requested each time, and expects a defuse with no strikes.
 * GetTestCases builds one TestPassMission case per mission by reflection and appends the base
 * class's cases after them. GoToSetupRoom is marked both [OneTimeSetup] and [Setup], and teardown
 * also returns to the setup room.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Assets.Scripts.BombBinder;
using Assets.Scripts.Missions;
using Assets.Scripts.Records;
using Assets.Scripts.Settings;

namespace Assets.Scripts.AutomatedTesting
{
    public class SolveMissionsTestFixture : TestFixture
    {
        public SolveMissionsTestFixture() : base() { }

        [OneTimeSetup]
        [Setup]
        public IEnumerator GoToSetupRoom()
        {
            yield return defuseBot.GoToSetupRoom();
        }

        /// <summary>
        /// Mission cases come first, then base.GetTestCases(). The TestPassMission MethodInfo is
        /// looked up once and shared by every case, and it is null if that method is renamed.
        /// </summary>
        public override List<TestCase> GetTestCases()
        {
            List<TestCase> testCases = new List<TestCase>();

            MethodInfo methodInfo = GetType().GetMethod("TestPassMission");
            foreach (TestMissionData testMissionData in GenerateTestMissionData())
            {
                testCases.Add(new TestCase { MethodInfo = methodInfo, Arg = testMissionData });
            }

            testCases.AddRange(base.GetTestCases());
            return testCases;
        }

        /// <summary>
        /// Walks the table of contents like the soak fixture's generator, but with OverrideBombSeed
        /// on and seed 1, so every mission requests the same seed on each run. A null MissionDB
        /// gives an empty list, and an ID listed in two sections is added twice.
        /// </summary>
        public List<TestMissionData> GenerateTestMissionData()
        {
            List<TestMissionData> testMissions = new List<TestMissionData>();

            if (MissionManager.Instance.MissionDB != null)
            {
                TableOfContentsMetaData tableOfContents = MissionManager.Instance.MissionDB.TableOfContents;

                foreach (SectionMetaData section in tableOfContents.Sections)
                {
                    foreach (string missionId in section.MissionIDs)
                    {
                        if (!MissionManager.Instance.GetMission(missionId).IsTutorial)
                        {
                            testMissions.Add(new TestMissionData { MissionID = missionId, OverrideBombSeed = true, RequestedBombSeed = 1 });
                        }
                    }
                }
            }

            return testMissions;
        }

        /// <summary>
        /// This method has no [Test] attribute; it is listed by name in GetTestCases, once per
        /// mission, with that mission as its argument.
        /// </summary>
        public IEnumerator TestPassMission(TestMissionData missionData)
        {
            report.Name = string.Format("TestPass_{0}", missionData.MissionID);
            yield return defuseBot.StartMission(missionData);
            yield return defuseBot.WaitForState(SceneManager.State.Gameplay);

            yield return defuseBot.SolveBomb();
            yield return defuseBot.WaitForState(SceneManager.State.PostGame);

            TestCheck.RoundResult(GameResultEnum.Defused);
            TestCheck.NumStrikes(0);
        }

        [Test]
        public IEnumerator TestPassFreeplay()
        {
            yield return defuseBot.StartMission(new TestMissionData
            {
                MissionID = FreeplayMissionGenerator.FREEPLAY_MISSION_ID,
                FreeplaySettings = FreeplaySettings.CreateDefaultFreeplaySettings(),
                OverrideBombSeed = true,
                RequestedBombSeed = 1
            });
            yield return defuseBot.WaitForState(SceneManager.State.Gameplay);

            yield return defuseBot.SolveBomb();
            yield return defuseBot.WaitForState(SceneManager.State.PostGame);

            TestCheck.RoundResult(GameResultEnum.Defused);
            TestCheck.NumStrikes(0);
        }

        [Teardown]
        public IEnumerator Teardown()
        {
            yield return defuseBot.GoToSetupRoom();
        }
    }
}

/*
 * Builds a long list of test cases by reflection and runs each through defuseBot. The list starts
 * with the unlock flow and two tutorials. It then adds a strike-fail, a time-fail and a pass run
 * for every non-tutorial mission in the mission database's table of contents. It ends with five
 * rounds of the same three outcomes on randomly generated freeplay bombs. Setup returns to the
 * setup room only once the current bomb class is unlocked, while teardown does so unconditionally.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Reflection;
using Assets.Scripts.BombBinder;
using Assets.Scripts.Missions;
using Assets.Scripts.Progression;
using Assets.Scripts.Platform;
using Assets.Scripts.Records;
using Assets.Scripts.Settings;

namespace Assets.Scripts.AutomatedTesting
{
    public class SoakTestFixture : TestFixture
    {
        public SoakTestFixture() : base() { }

        [Setup]
        public IEnumerator GoToSetupRoom()
        {
            // While the current bomb class is still locked, the bot is left where it is, so
            // TestVerificationUnlockThenGamepadTutorial, the first case listed, can wait for the
            // Unlock state and step through it itself.
            if (ProgressionManager.Instance.HasUnlockedCurrentBombClass())
            {
                yield return defuseBot.GoToSetupRoom();
            }
        }

        /// <summary>
        /// Cases run in insertion order: 3 fixed cases, then 3 per mission, then 15 freeplay cases.
        /// With 10 non-tutorial missions that gives 3 + 30 + 15 = 48, and with no mission database
        /// it gives 18. Methods are looked up by string name, so renaming one makes GetMethod
        /// return null for that entry.
        /// </summary>
        public override List<TestCase> GetTestCases()
        {
            List<TestCase> testCases = new List<TestCase>();
            // None of these methods carries a [Test] attribute; they are named here instead.
            testCases.Add(new TestCase { MethodInfo = GetType().GetMethod("TestVerificationUnlockThenGamepadTutorial") });
            testCases.Add(new TestCase { MethodInfo = GetType().GetMethod("TestGameOverview") });
            testCases.Add(new TestCase { MethodInfo = GetType().GetMethod("TestGamepadTutorial") });

            foreach (TestMissionData testMissionData in GenerateTestMissionData())
            {
                // The same TestMissionData object is the Arg of all three cases for this mission.
                testCases.Add(new TestCase { MethodInfo = GetType().GetMethod("TestStrikeFailMission"), Arg = testMissionData });
                testCases.Add(new TestCase { MethodInfo = GetType().GetMethod("TestTimeFailMission"), Arg = testMissionData });
                testCases.Add(new TestCase { MethodInfo = GetType().GetMethod("TestPassMission"), Arg = testMissionData });
            }

            // These entries pass no Arg; each freeplay method draws its own random settings when
            // it runs.
            for (int i = 0; i < 5; i++)
            {
                testCases.Add(new TestCase { MethodInfo = GetType().GetMethod("TestStrikeFailFreeplay") });
                testCases.Add(new TestCase { MethodInfo = GetType().GetMethod("TestTimeFailFreeplay") });
                testCases.Add(new TestCase { MethodInfo = GetType().GetMethod("TestPassFreeplay") });
            }

            return testCases;
        }

        [Teardown]
        public IEnumerator Teardown()
        {
            yield return defuseBot.GoToSetupRoom();
        }

        /// <summary>
        /// Walks every section of the table of contents in order and keeps each mission whose
        /// IsTutorial is false, with OverrideBombSeed off. A mission ID listed in two sections is
        /// added twice. When MissionDB is null, the list comes back empty.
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
                            testMissions.Add(new TestMissionData { MissionID = missionId, OverrideBombSeed = false });
                        }
                    }
                }
            }

            return testMissions;
        }

        /// <summary>
        /// Each stage is handled only while progression reports it pending: the game overview, then
        /// the verification screen, then the controls tutorial. Every handled stage first waits for
        /// the Unlock state, and the method ends once the Setup state is reached.
        /// </summary>
        public IEnumerator TestVerificationUnlockThenGamepadTutorial()
        {
            if (!ProgressionManager.Instance.HasWatchedGameOverview())
            {
                yield return defuseBot.WaitForState(SceneManager.State.Unlock);
                yield return defuseBot.HandleGameOverview();
            }

            // Both conditions must hold, so on a platform that does not require the verification
            // screen this step is skipped even when the bomb class is locked.
            if (!ProgressionManager.Instance.HasUnlockedCurrentBombClass() && AbstractPlatformUtil.Instance.RequiresVerificationScreen())
            {
                yield return defuseBot.WaitForState(SceneManager.State.Unlock);
                yield return defuseBot.HandleVerificationScreen();
            }

            if (!ProgressionManager.Instance.HasCompletedControlsTutorial())
            {
                yield return defuseBot.WaitForState(SceneManager.State.Unlock);
                yield return defuseBot.HandleGamepadTutorial();
            }

            yield return defuseBot.WaitForState(SceneManager.State.Setup);
        }
        /// <summary>
        /// Unlike the conditional stage above, this starts the overview mission by ID
        /// unconditionally, then waits for Unlock, handles the overview and waits for Setup.
        /// </summary>
        public IEnumerator TestGameOverview()
        {
            yield return defuseBot.StartMission(new TestMissionData { MissionID = MissionManager.GAME_OVERVIEW_MISSION_ID });
            yield return defuseBot.WaitForState(SceneManager.State.Unlock);
            yield return defuseBot.HandleGameOverview();
            yield return defuseBot.WaitForState(SceneManager.State.Setup);
        }

        public IEnumerator TestGamepadTutorial()
        {
            yield return defuseBot.StartMission(new TestMissionData { MissionID = MissionManager.CONTROLS_TUTORIAL_MISSION_ID });
            yield return defuseBot.WaitForState(SceneManager.State.Unlock);
            yield return defuseBot.HandleGamepadTutorial();
            yield return defuseBot.WaitForState(SceneManager.State.Setup);
        }

        public IEnumerator TestPassMission(TestMissionData missionData)
        {
            // The report name comes from the mission ID, for example TestPass_firsttime, so the
            // three cases for one mission get distinct names.
            report.Name = string.Format("TestPass_{0}", missionData.MissionID);
            yield return defuseBot.StartMission(missionData);
            yield return defuseBot.WaitForState(SceneManager.State.Gameplay);

            yield return defuseBot.SolveBomb();
            yield return defuseBot.WaitForState(SceneManager.State.PostGame);

            TestCheck.RoundResult(GameResultEnum.Defused);
            TestCheck.NumStrikes(0);
        }

        public IEnumerator TestStrikeFailMission(TestMissionData missionData)
        {
            report.Name = string.Format("TestStrikeFail_{0}", missionData.MissionID);
            yield return defuseBot.StartMission(missionData);
            yield return defuseBot.WaitForState(SceneManager.State.Gameplay);

            // Only ExplodedDueToStrikes is passed to RoundResult here, and no strike count is
            // checked.
            yield return defuseBot.StrikeExplodeBomb();
            yield return defuseBot.WaitForState(SceneManager.State.PostGame);

            TestCheck.RoundResult(GameResultEnum.ExplodedDueToStrikes);
        }

        public IEnumerator TestTimeFailMission(TestMissionData missionData)
        {
            report.Name = string.Format("TestTimeFail_{0}", missionData.MissionID);
            yield return defuseBot.StartMission(missionData);
            yield return defuseBot.WaitForState(SceneManager.State.Gameplay);

            yield return defuseBot.TimeExplodeBomb();
            yield return defuseBot.WaitForState(SceneManager.State.PostGame);

            // Both ExplodedDueToTime and ExplodedDueToStrikes are passed to RoundResult for the
            // time-fail run.
            TestCheck.RoundResult(GameResultEnum.ExplodedDueToTime, GameResultEnum.ExplodedDueToStrikes);
        }

        public IEnumerator TestPassFreeplay()
        {
            // OverrideBombSeed is false and the settings are random, so runs of this case are not
            // pinned to one bomb.
            yield return defuseBot.StartMission(new TestMissionData
            {
                MissionID = FreeplayMissionGenerator.FREEPLAY_MISSION_ID,
                FreeplaySettings = CreateRandomFreeplaySettings(),
                OverrideBombSeed = false
            });
            yield return defuseBot.WaitForState(SceneManager.State.Gameplay);

            yield return defuseBot.SolveBomb();
            yield return defuseBot.WaitForState(SceneManager.State.PostGame);

            TestCheck.RoundResult(GameResultEnum.Defused);
            TestCheck.NumStrikes(0);
        }

        public IEnumerator TestStrikeFailFreeplay()
        {
            yield return defuseBot.StartMission(new TestMissionData
            {
                MissionID = FreeplayMissionGenerator.FREEPLAY_MISSION_ID,
                FreeplaySettings = CreateRandomFreeplaySettings(),
                OverrideBombSeed = false
            });
            yield return defuseBot.WaitForState(SceneManager.State.Gameplay);

            yield return defuseBot.StrikeExplodeBomb();
            yield return defuseBot.WaitForState(SceneManager.State.PostGame);

            TestCheck.RoundResult(GameResultEnum.ExplodedDueToTime, GameResultEnum.ExplodedDueToStrikes);
        }

        public IEnumerator TestTimeFailFreeplay()
        {
            yield return defuseBot.StartMission(new TestMissionData
            {
                MissionID = FreeplayMissionGenerator.FREEPLAY_MISSION_ID,
                FreeplaySettings = CreateRandomFreeplaySettings(),
                OverrideBombSeed = false
            });
            yield return defuseBot.WaitForState(SceneManager.State.Gameplay);

            yield return defuseBot.TimeExplodeBomb();
            yield return defuseBot.WaitForState(SceneManager.State.PostGame);

            TestCheck.RoundResult(GameResultEnum.ExplodedDueToTime, GameResultEnum.ExplodedDueToStrikes);
        }

        /// <summary>
        /// A new Random is made per call. Next(0, 4) yields 0 to 3, which maps to Time 30, 60, 300
        /// or 600. Next(3, 12) excludes 12, so ModuleCount is 3 to 11. Each Next(0, 2) == 1 test
        /// sets IsHardCore and HasNeedy independently. For example, draws 2, 7, 1, 0 give Time 300,
        /// 7 modules, hardcore and no needy.
        /// </summary>
        public static FreeplaySettings CreateRandomFreeplaySettings()
        {
            Random random = new Random();

            float timeLimit;
            int randomTimeLimit = random.Next(0, 4);
            if (randomTimeLimit == 0)
            {
                timeLimit = 30;
            }
            else if (randomTimeLimit == 1)
            {
                timeLimit = 60;
            }
            else if (randomTimeLimit == 2)
            {
                timeLimit = 300;
            }
            else
            {
                timeLimit = 600;
            }

            int modules = random.Next(3, 12);

            bool hardcore = random.Next(0, 2) == 1;
            bool hasNeedy = random.Next(0, 2) == 1;

            return new FreeplaySettings
            {
                ModuleCount = modules,
                Time = timeLimit,
                IsHardCore = hardcore,
                HasNeedy = hasNeedy,
                OnlyMods = false
            };
        }
    }
}

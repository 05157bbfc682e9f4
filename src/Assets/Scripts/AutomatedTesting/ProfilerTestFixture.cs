/*
 * Plays one fixed freeplay bomb from start to finish with defuseBot, so each run repeats the same
 * load: a freeplay mission with literal settings and seed, a full solve, and checks for a defuse
 * without strikes. Setup and teardown both send the bot back to the setup room.
 */
using System.Collections;
using Assets.Scripts.Settings;
using Assets.Scripts.Records;
using Assets.Scripts.Missions;

namespace Assets.Scripts.AutomatedTesting
{
    public class ProfilerTestFixture : TestFixture
    {
        public ProfilerTestFixture() : base() { }

        [Setup]
        public IEnumerator GoToSetupRoom()
        {
            yield return defuseBot.GoToSetupRoom();
        }

        [Test]
        public IEnumerator TestPassFreeplay()
        {
            // The settings and seed are all literal: 11 modules, no needy, not hardcore, no
            // mods-only filter, Time 300, and seed 4 with the override on.
            yield return defuseBot.StartMission(new TestMissionData
            {
                MissionID = FreeplayMissionGenerator.FREEPLAY_MISSION_ID,
                FreeplaySettings = new FreeplaySettings
                {
                    HasNeedy = false,
                    IsHardCore = false,
                    ModuleCount = 11,
                    OnlyMods = false,
                    Time = 300
                },
                OverrideBombSeed = true,
                RequestedBombSeed = 4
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

/*
 * Runs the game overview and the gamepad controls tutorial as missions started by ID. defuseBot
 * handles each one between entering the Unlock state and returning to Setup. Setup and teardown
 * both send the bot to the setup room.
 */
using System.Collections;
using Assets.Scripts.Missions;

namespace Assets.Scripts.AutomatedTesting.TestFixtures
{
    public class UnlockStateTestFixture : TestFixture
    {
        public UnlockStateTestFixture() : base() { }

        [Setup]
        public IEnumerator GoToSetupRoom()
        {
            yield return defuseBot.GoToSetupRoom();
        }

        [Test]
        public IEnumerator TestGameOverview()
        {
            // Each handler call is made only after the Unlock state is reached, and each test ends
            // once Setup is reached again.
            yield return defuseBot.StartMission(new TestMissionData { MissionID = MissionManager.GAME_OVERVIEW_MISSION_ID });
            yield return defuseBot.WaitForState(SceneManager.State.Unlock);
            yield return defuseBot.HandleGameOverview();
            yield return defuseBot.WaitForState(SceneManager.State.Setup);
        }

        [Test]
        public IEnumerator TestGamepadTutorial()
        {
            yield return defuseBot.StartMission(new TestMissionData { MissionID = MissionManager.CONTROLS_TUTORIAL_MISSION_ID });
            yield return defuseBot.WaitForState(SceneManager.State.Unlock);
            yield return defuseBot.HandleGamepadTutorial();
            yield return defuseBot.WaitForState(SceneManager.State.Setup);
        }

        [Teardown]
        public IEnumerator Teardown()
        {
            yield return defuseBot.GoToSetupRoom();
        }
    }
}

/*
 * Runs the firsttime mission once through defuseBot with a fixed bomb seed: it starts the mission,
 * solves the bomb once gameplay begins, and after post-game checks for a defuse with zero strikes.
 */
using System.Collections;
using Assets.Scripts.Records;

namespace Assets.Scripts.AutomatedTesting
{
    public class FirstBombTestFixture : TestFixture
    {
        public FirstBombTestFixture() : base() { }

        [Setup]
        public IEnumerator GoToSetupRoom()
        {
            yield return defuseBot.GoToSetupRoom();
        }

        [Test]
        public IEnumerator TestPassFirstTime()
        {

            yield return defuseBot.StartMission(new TestMissionData { MissionID = "firsttime", OverrideBombSeed = true, RequestedBombSeed = 1 });
            yield return defuseBot.WaitForState(SceneManager.State.Gameplay);

            // SolveBomb is issued only after WaitForState reports Gameplay, and the result checks
            // only after PostGame.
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

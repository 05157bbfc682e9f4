// The gameplay round (L18, M3), the bomb generator (L22, M49/M50) and the modules with their solvers (M36-M45, A11).
using System.Linq;
using Assets.Scripts.Missions;
using EngineStandIn;
using Xunit;

namespace Tests
{
    public class GameplayTests
    {
        [Fact]
        public void AMissionStartsARoundWithItsBomb()
        {
            GameplayState state = GameHarness.StartRound("firsttime", 1234);

            Assert.True(state.RoundStarted);
            Bomb bomb = state.Bomb;
            Assert.Equal(1234, bomb.Seed);
            Assert.True(bomb.GetTimer().IsUpdating);
            Assert.Equal(3, bomb.GetSolvableComponentCount());
            Assert.True(bomb.BombComponents.Where(c => c.IsSolvable).All(c => c.IsActive));
        }
    
        [Theory]
        [InlineData(ComponentTypeEnum.Wires)]
        [InlineData(ComponentTypeEnum.Password)]
        [InlineData(ComponentTypeEnum.WhosOnFirst)]
        [InlineData(ComponentTypeEnum.Simon)]
        [InlineData(ComponentTypeEnum.Memory)]
        [InlineData(ComponentTypeEnum.Morse)]
        [InlineData(ComponentTypeEnum.Keypad)]
        [InlineData(ComponentTypeEnum.Maze)]
        [InlineData(ComponentTypeEnum.BigButton)]
        [InlineData(ComponentTypeEnum.Venn)]
        [InlineData(ComponentTypeEnum.WireSequence)]
        public void TheBotSolvesAModuleAndTheBombIsDefused(ComponentTypeEnum type)
        {
            GameplayState state = GameHarness.StartRound(77, 300f, 3, type);
            DefuseBot bot = GameHarness.AddBot();

            Assert.True(GameHarness.RunCoroutine(bot.SolveBomb(), 6000));

            Assert.True(state.Bomb.IsSolved());
            Assert.Equal(0, state.Bomb.NumStrikes);
        }
    }
}

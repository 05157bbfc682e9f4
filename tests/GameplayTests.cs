// The gameplay round (L18, M3), the bomb generator (L22, M49/M50) and the modules with their solvers (M36-M45, A11).
using System.Linq;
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
            Assert.True(bomb.BombComponents.Where(c => c.IsSolvable).All(c => c.IsActive));
        }
    }
}

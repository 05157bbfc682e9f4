// Tests of the mod manager scene: the mod warning, installed mods, the hub, and the Workshop over the Steam stand-in.
using System.IO;
using System.Linq;
using EngineStandIn;
using Xunit;

namespace Tests
{
    public class ModManagerTests
    {
        [Fact]
        public void EnablingModsAtTheWarningOpensTheHub()
        {
            using (GameHarness.ModWorld world = new GameHarness.ModWorld())
            using (GameHarness.ErrorLog log = new GameHarness.ErrorLog())
            {
                world.AddMod("AMod", "A mod");
                ModWarningScreen warning = GameHarness.EnterModManager<ModWarningScreen>();
                Assert.NotNull(warning);

                ModManagerMainMenuScreen hub = GameHarness.Press<ModManagerMainMenuScreen>(warning.EnableModsButton, 600);

                Assert.NotNull(hub);
                Assert.True(ModManager.Instance.AreModsEnabled());
                Assert.Empty(log.Errors);
            }
        }
    }
}

// Tests of mods' content: mod folders with a bundle file, loaded through the mod manager into the setup room and a round (M16, M17, M27-M35, A-D3).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.Missions;
using EngineStandIn;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ModContentTests
    {
        [Fact]
        public void AModsModuleIsOnAModsOnlyFreeplayBombAndPassesLikeAModScriptTellsIt()
        {
            using (GameHarness.ModContentWorld world = new GameHarness.ModContentWorld())
            using (GameHarness.MainErrorLog log = new GameHarness.MainErrorLog())
            {
                world.AddMod("ButtonMod", new[] { GameHarness.ModModule("buttonMod", "Button Mod") });
                Assert.True(world.EnterSetupRoom());

                GameplayState state = GameHarness.StartModsOnlyFreeplay(3, false, 5);

                List<KMBombModule> modules = GameHarness.OnBomb<KMBombModule>(state.Bomb);
                Assert.Equal(3, modules.Count);
                Assert.All(modules, m => Assert.Equal("buttonMod", m.ModuleType));
                modules.ForEach(m => m.HandlePass());
                Assert.True(Engine.RunUntil(() => state.Bomb.IsSolved(), 300));
                Assert.Empty(log.Errors);
            }
        }
    }
}

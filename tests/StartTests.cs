// The start and the platform layer it sets up.
using System.IO;
using System.Linq;
using Assets.Scripts.Platform;
using Assets.Scripts.VR;
using Assets.Scripts.VR.Null;
using EngineStandIn;
using UnityEngine;
using log4net;
using log4net.Appender;
using log4net.Repository.Hierarchy;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void BootSetsUpThePlatformInputAndSettings()
        {
            string dir = GameHarness.NewWorld();
            GameHarness.Boot();

            Assert.NotNull(KTInputManager.Instance);
            // No selectable is the input root right after the boot.
            Assert.Null(KTInputManager.Instance.RootSelectable);
            // Without VR the player controller carries a fixed camera rig and the VR device is the
            // null one.
            Assert.IsType<FixedCameraRig>(AbstractPlatformUtil.Instance.PlayerController.CameraRig);
            Assert.False(AbstractPlatformUtil.Instance.IsVRMode());
            Assert.IsType<NullVRDevice>(AbstractVRDevice.Instance);
            // The settings file is written during the boot, even in a new, empty folder.
            Assert.True(File.Exists(Path.Combine(dir, "playerSettings.xml")));
        }

        [Fact]
        public void ANarrowScreenFallsBackToTheStandaloneResolution()
        {
            GameHarness.NewWorld();
            // A portrait 1080×1920 windowed screen is set before the boot; the boot is expected to
            // replace it with 1024×768.
            Screen.SetResolution(1080, 1920, false);
            GameHarness.Boot();

            Assert.Equal(1024, Screen.width);
            Assert.Equal(768, Screen.height);
            // The screen is static engine state shared by the tests, so the usual 1920×1080 full
            // screen is put back.
            Screen.SetResolution(1920, 1080, true);
        }

        [Fact]
        public void TheSceneLoaderLoadsARegisteredScene()
        {
            GameHarness.NewWorld();
            GameHarness.Boot();
            // The registered factory creates a named object, which is how the test detects that
            // the scene was loaded.
            Engine.RegisterScene("loaderTestScene", () => new GameObject("LoadedByTheLoader"));
            // LateInitialize is called before the scene loader is asked for.
            AbstractPlatformUtil.Instance.LateInitialize();

            AbstractPlatformUtil.Instance.GetSceneLoader().LoadScene("loaderTestScene");

            Assert.True(Engine.RunUntil(() => GameObject.Find("LoadedByTheLoader") != null, 300));
        }

        [Fact]
        public void TheEnginesLogReachesLog4netThroughTheEmbeddedConfig()
        {
            GameHarness.NewWorld();
            GameHarness.Boot();
            // The log4net repository is the one for the assembly that holds Preloader, configured
            // from the embedded config.
            Hierarchy repository = (Hierarchy)LogManager.GetRepository(typeof(Preloader).Assembly);
            MemoryAppender memory = new MemoryAppender();
            // A memory appender on the root logger captures every event that passes through that
            // repository.
            repository.Root.AddAppender(memory);

            Debug.LogWarning("a warning from the engine");
            // The appender is removed right after the warning, so only events from that window are
            // checked.
            repository.Root.RemoveAppender(memory);

            Assert.True(repository.Configured);
            // An engine warning is expected as a Warn event from the logger named "Unity" with the
            // message unchanged.
            Assert.Contains(memory.GetEvents(), e => e.LoggerName == "Unity" && e.Level == log4net.Core.Level.Warn && e.RenderedMessage == "a warning from the engine");
        }
    }
}

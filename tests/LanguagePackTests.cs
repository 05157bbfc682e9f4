// Extra language packs from the `language` folder beside the game, loaded by the title scene's localization manager.
using System;
using System.IO;
using Xunit;

namespace Tests
{
    public class LanguagePackTests : IDisposable
    {
        /// <summary>The plug-in keeps its sources and language for the process: back to the base source in English.</summary>
        public void Dispose()
        {
            I2.Loc.LocalizationManager.Sources.RemoveRange(1, I2.Loc.LocalizationManager.Sources.Count - 1);
            I2.Loc.LocalizationManager.SetLanguageAndCode("English", "en", false, true);
        }

        /// <summary>Boots into the title scene (its localization manager loads the packs as it starts) with the working folder holding the given language folders (name, CSV or null for none).</summary>
        private static void BootWithLanguagePacks(params string[][] packs)
        {
            string dir = GameHarness.NewWorld();
            foreach (string[] pack in packs)
            {
                string folder = Path.Combine(dir, "language", pack[0]);
                Directory.CreateDirectory(folder);
                if (pack[1] != null)
                {
                    File.WriteAllText(Path.Combine(folder, "Localization.csv"), pack[1]);
                }
            }
            string working = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(dir);
            try
            {
                GameHarness.Boot();
                EngineStandIn.Engine.Run(120);
            }
            finally
            {
                Directory.SetCurrentDirectory(working);
            }
        }

        [Fact]
        public void ALanguagePackAddsItsLanguageAndTerms()
        {
            BootWithLanguagePacks(new[] { "de", "Key,Type,Desc,German [de]\nMissions/freeplay_Description,Text,,Eine Bombe nach deinen Einstellungen.\n" });

            Assert.Contains(Localization.GetAllLanguageChoices(), c => c.Code == "de");
            Localization.ChangeLanguageByLanguageCode("de");
            Assert.Equal("Eine Bombe nach deinen Einstellungen.", Localization.GetLocalizedString("Missions/freeplay_Description"));
        }

        [Fact]
        public void APackWhoseCsvHasNoLanguageColumnAddsNoLanguage()
        {
            BootWithLanguagePacks(new[] { "xx", "just some text\n" });

            Assert.Equal(new[] { "en", "fr" }, Localization.GetAllLanguageCodes());
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<LoadingManager>());
        }
    }
}

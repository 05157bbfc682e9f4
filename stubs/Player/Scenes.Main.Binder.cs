// The player's bomb binder (setup room and post-game room): its table of contents, detail and result pages.
using EngineStandIn;
using TMPro;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        #region Bomb binder

        /// <summary>
        /// The binder: a holdable whose selectable's one child is the page on show; the contents, the detail
        /// pages, the result pages and the leaderboard on the back page.
        /// </summary>
        public static BombBinder BuildMainBombBinder()
        {
            BombBinder binder = MainHoldable<BombBinder>("BombBinder");
            binder.gameObject.AddComponent<Animator>();
            Selectable selectable = binder.GetComponent<Selectable>();
            selectable.ChildRowLength = 1;
            selectable.Children = new Selectable[1];
            binder.FrontCoverOccluder = Make<CrosshairOccluder>("FrontCoverOccluder", binder.gameObject);

            MissionTableOfContentsPageManager contents = Make<MissionTableOfContentsPageManager>("Contents", binder.gameObject);
            contents.BombBinder = binder;
            contents.MissionListPagePrefab = BuildMainContentsPage();
            binder.MissionTableOfContentsPageManager = contents;

            binder.MissionDetailPage = MainDetailPage<MissionDetailPage>("MissionDetailPage", binder);
            binder.MissionDetailPage.TextTime = Make<TextMeshPro>("Time", binder.MissionDetailPage.gameObject);
            binder.MissionDetailPage.TextModuleCount = Localized(Make<TextMeshPro>("ModuleCount", binder.MissionDetailPage.gameObject), "BombBinder/txtModuleCount");
            binder.MissionDetailPage.TextStrikes = Localized(Make<TextMeshPro>("Strikes", binder.MissionDetailPage.gameObject), "BombBinder/txtStrikeCount");
            Make<TextMeshPro>("txtBestTimeRemaining", binder.MissionDetailPage.gameObject);
            binder.TutorialDetailPage = MainDetailPage<TutorialDetailPage>("TutorialDetailPage", binder);
            binder.TutorialDetailPage.Photo = Make<MeshRenderer>("Photo", binder.TutorialDetailPage.gameObject).gameObject;
            binder.TutorialDetailPage.DefaultPhotoMaterial = new Material(Shader.Find("Standard"));

            binder.ResultDefusedPage = MainResultPage<ResultDefusedPage>("ResultDefusedPage", binder);
            MainMissionResult(binder.ResultDefusedPage);
            binder.ResultDefusedPage.RemainingTimeTitle = MainText<TypewrittenText>("RemainingTimeTitle", binder.ResultDefusedPage.gameObject);
            binder.ResultDefusedPage.RemainingTime = MainText<TypewrittenText>("RemainingTime", binder.ResultDefusedPage.gameObject);

            ResultExplodedPage exploded = MainResultPage<ResultExplodedPage>("ResultExplodedPage", binder);
            MainMissionResult(exploded);
            exploded.RemainingTimeTitle = MainText<TypewrittenText>("RemainingTimeTitle", exploded.gameObject);
            exploded.RemainingTime = MainText<TypewrittenText>("RemainingTime", exploded.gameObject);
            exploded.CauseOfExplosionTitle = MainText<TypewrittenText>("CauseTitle", exploded.gameObject);
            exploded.CauseOfExplosion = MainText<TypewrittenText>("Cause", exploded.gameObject);
            exploded.CauseOfExplosion.gameObject.AddComponent<I2.Loc.Localize>();
            binder.ResultExplodedPage = exploded;

            binder.ResultFreeplayDefusedPage = MainResultPage<ResultFreeplayDefusedPage>("ResultFreeplayDefusedPage", binder);
            MainFreeplayResult(binder.ResultFreeplayDefusedPage);
            binder.ResultFreeplayDefusedPage.RemainingTimeTitle = MainText<TypewrittenText>("RemainingTimeTitle", binder.ResultFreeplayDefusedPage.gameObject);
            binder.ResultFreeplayDefusedPage.RemainingTime = MainText<TypewrittenText>("RemainingTime", binder.ResultFreeplayDefusedPage.gameObject);

            ResultFreeplayExplodedPage freeplayExploded = MainResultPage<ResultFreeplayExplodedPage>("ResultFreeplayExplodedPage", binder);
            MainFreeplayResult(freeplayExploded);
            freeplayExploded.RemainingTimeTitle = MainText<TypewrittenText>("RemainingTimeTitle", freeplayExploded.gameObject);
            freeplayExploded.RemainingTime = MainText<TypewrittenText>("RemainingTime", freeplayExploded.gameObject);
            freeplayExploded.CauseOfExplosionTitle = MainText<TypewrittenText>("CauseTitle", freeplayExploded.gameObject);
            freeplayExploded.CauseOfExplosion = MainText<TypewrittenText>("Cause", freeplayExploded.gameObject);
            freeplayExploded.CauseOfExplosion.gameObject.AddComponent<I2.Loc.Localize>();
            binder.ResultFreeplayExplodedPage = freeplayExploded;

            binder.ResultTournamentPage = MainResultPage<ResultTournamentPage>("ResultTournamentPage", binder);
            binder.ResultTournamentPage.TeamName = Make<TextMeshPro>("TeamName", binder.ResultTournamentPage.gameObject);
            binder.ResultTournamentPage.Standings = Make<TextMeshPro>("Standings", binder.ResultTournamentPage.gameObject);

            binder.BackPage = Child("BackPage", binder.gameObject);
            binder.LeaderboardPage = BuildMainLeaderboardPage(binder.BackPage);
            return binder;
        }

        /// <summary>A contents page: section title, the entries' anchor, previous and next buttons, and the entry prefabs.</summary>
        private static MissionTableOfContentsPage BuildMainContentsPage()
        {
            MissionTableOfContentsPage page = Make<MissionTableOfContentsPage>("TableOfContentsPage");
            page.gameObject.AddComponent<Selectable>();
            page.SectionTitle = Localized(Make<TextMeshPro>("SectionTitle", page.gameObject));
            page.EntryAnchor = Child("EntryAnchor", page.gameObject).transform;
            page.PreviousButton = MainSelectable(Child("Previous", page.gameObject)).gameObject;
            page.NextButton = MainSelectable(Child("Next", page.gameObject)).gameObject;

            MissionTableOfContentsMissionEntry mission = Make<MissionTableOfContentsMissionEntry>("MissionEntry");
            MainSelectable(mission.gameObject);
            mission.SubsectionText = Localized(Make<TextMeshPro>("Number", mission.gameObject));
            mission.EntryText = Localized(MainText<MissionIdentifierText>("Name", mission.gameObject));
            mission.CompletedCheck = Child("CompletedCheck", mission.gameObject);
            mission.LockedIcon = Child("LockedIcon", mission.gameObject);
            page.MissionEntryPrefab = mission;

            MissionTableOfContentsToCEntry toc = Make<MissionTableOfContentsToCEntry>("ToCEntry");
            MainSelectable(toc.gameObject);
            toc.SubsectionText = Localized(Make<TextMeshPro>("Number", toc.gameObject));
            toc.EntryText = Localized(Make<TextMeshPro>("Name", toc.gameObject));
            toc.BaseHeight = 0.013f;
            toc.HighlightScale = Child("HighlightScale", toc.gameObject).transform;
            toc.HighlightYScales = new float[] { 1f, 1.8f, 2.6f };
            page.ToCEntryPrefab = toc;
            return page;
        }

        /// <summary>A detail page: title, description, and its grid of Start above Back.</summary>
        private static T MainDetailPage<T>(string name, BombBinder binder) where T : DetailPage
        {
            T page = Make<T>(name, binder.gameObject);
            page.BombBinder = binder;
            Selectable selectable = page.gameObject.AddComponent<Selectable>();
            page.TextTitle = Localized(MainText<MissionIdentifierText>("Title", page.gameObject));
            page.TextDescription = Localized(Make<TextMeshPro>("Description", page.gameObject));
            page.StartButton = MainSelectable(Child("Start", page.gameObject));
            page.BackButton = MainSelectable(Child("Back", page.gameObject));
            MainGrid(selectable, 1, page.StartButton, page.BackButton);
            return page;
        }

        /// <summary>A result page: mission name, stamp, Continue and Retry (the page lays out its own grid).</summary>
        private static T MainResultPage<T>(string name, BombBinder binder) where T : ResultPage
        {
            T page = Make<T>(name, binder.gameObject);
            page.BombBinder = binder;
            page.gameObject.AddComponent<Selectable>();
            page.MissionName = Localized(MainText<MissionIdentifierText>("MissionName", page.gameObject));
            page.Stamp = Child("Stamp", page.gameObject);
            page.ContinueButton = MainSelectable(Child("Continue", page.gameObject));
            page.RetryButton = MainSelectable(Child("Retry", page.gameObject));
            return page;
        }

        private static void MainMissionResult(ResultMissionPage page)
        {
            page.InitialTime = Make<TextMeshPro>("InitialTime", page.gameObject);
            page.NumModules = Localized(Make<TextMeshPro>("NumModules", page.gameObject));
            page.NumStrikes = Localized(Make<TextMeshPro>("NumStrikes", page.gameObject));
        }

        private static void MainFreeplayResult(ResultFreeplayPage page)
        {
            page.FreeplayTime = Make<TextMeshPro>("Time", page.gameObject);
            page.FreeplayModules = Localized(Make<TextMeshPro>("Modules", page.gameObject));
            page.FreeplayNeedy = Localized(Make<TextMeshPro>("Needy", page.gameObject));
            page.FreeplayHardcore = Localized(Make<TextMeshPro>("Hardcore", page.gameObject));
        }

        /// <summary>The leaderboard on the binder's back page: a list of rows, an error view and the friends/all button.</summary>
        private static LeaderboardPage BuildMainLeaderboardPage(GameObject backPage)
        {
            LeaderboardPage page = Make<LeaderboardPage>("LeaderboardPage", backPage);
            page.AnimationRoot = Child("AnimationRoot", page.gameObject);
            page.Subtitle = Make<TextMeshPro>("Subtitle", page.AnimationRoot);
            page.Subtitle.gameObject.AddComponent<I2.Loc.Localize>();
            page.ListObjects = Child("List", page.AnimationRoot);
            page.ErrorObjects = Child("Error", page.AnimationRoot);
            page.ErrorText = Localized(Make<TextMeshPro>("ErrorText", page.ErrorObjects));
            page.Button = MainSelectable(Child("Button", page.AnimationRoot));
            page.ButtonLabel = Make<TextMeshPro>("ButtonLabel", page.Button.gameObject);
            page.ButtonLabel.gameObject.AddComponent<I2.Loc.Localize>();
            page.DisplayEntries = new BombBinderLeaderboardEntry[5];
            for (int i = 0; i < page.DisplayEntries.Length; i++)
            {
                BombBinderLeaderboardEntry entry = Make<BombBinderLeaderboardEntry>("Entry" + i, page.ListObjects);
                entry.Rank = Make<TextMeshPro>("Rank", entry.gameObject);
                entry.Rank.gameObject.AddComponent<I2.Loc.Localize>();
                entry.Name = Make<TextMeshPro>("Name", entry.gameObject);
                entry.Time = Make<TextMeshPro>("Time", entry.gameObject);
                entry.Selectable = MainSelectable(entry.gameObject);
                entry.Highlight = Child("Selected", entry.gameObject);
                entry.LeaderboardSelectable = entry.gameObject.AddComponent<LeaderboardSelectable>();
                page.DisplayEntries[i] = entry;
            }
            return page;
        }

        #endregion
    }
}

// The player's mod manager scene (modManagerScene): its stage, room and menu manager with the mod manager's screens.
using System.Collections.Generic;
using EngineStandIn;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        #region Mod manager scene

        /// <summary>Registers the mod manager scene and the prefab it loads by path (to be called from Register()).</summary>
        public static void RegisterModManager()
        {
            Engine.RegisterScene("modManagerScene", BuildModManagerScene);
            Engine.RegisterPrefab("PC/Prefabs/Mods/ModDefaultPrefabs", BuildModDefaultPrefabs);
            Engine.RegisterPrefab("All/Prefabs/ModBombTexturePacker", () => Make<TexturePacker>("ModBombTexturePacker").gameObject);
        }

        /// <summary>The setup room's props, which mod rooms spawn in place of their own.</summary>
        private static GameObject BuildModDefaultPrefabs()
        {
            ModDefaultPrefabs defaults = Make<ModDefaultPrefabs>("ModDefaultPrefabs");
            defaults.DossierPrefab = BuildMainDossier();
            defaults.BombBinderPrefab = BuildMainBombBinder();
            defaults.FreeplayDevicePrefab = BuildMainFreeplayDevice();
            defaults.ModManagerHoldablePrefab = BuildMainModManagerHoldable();
            return defaults.gameObject;
        }

        /// <summary>A SceneManager with the mod manager stage only, and the Workshop's request manager.</summary>
        private static void BuildModManagerScene()
        {
            SceneManager sceneManager = Make<SceneManager>("SceneManager");
            sceneManager.ModManagerStatePrefab = Engine.BuildAsset(BuildModManagerState);
            Make<SteamWorkshopRequestManager>("SteamWorkshopRequestManager");
        }

        private static GameObject BuildModManagerState()
        {
            ModManagerState state = Make<ModManagerState>("ModManagerState");
            Room room = Make<Room>("ModManagerRoom");
            room.PlayerSpawnPosition = Child("PlayerSpawn", room.gameObject).transform;
            MenuManager menu = Make<MenuManager>("MenuManager", room.gameObject);
            menu.ModWarningScreenPrefab = BuildModWarningScreen();
            menu.ModManagerLoadingScreenPrefab = BuildModManagerLoadingScreen();
            menu.ModManagerMainMenuScreenPrefab = BuildModManagerMainMenuScreen();
            menu.ManageInstalledModsScreenPrefab = BuildManageModsScreen();
            menu.ModDetailScreenPrefab = BuildModDetailScreen();
            menu.SteamWorkshopCategorySelectScreenPrefab = BuildSteamWorkshopCategorySelectScreen();
            menu.SteamWorkshopBrowserScreenPrefab = BuildSteamWorkshopBrowserScreen();
            menu.SteamWorkshopChildItemsPopupPrefab = BuildSteamWorkshopChildItemsPopup();
            menu.ModLoadingScreenPrefab = BuildModLoadingScreen();
            menu.ModManagerErrorScreenPrefab = BuildModManagerErrorScreen();
            menu.ModManagerManualInstructionScreenPrefab = BuildModManagerManualInstructionScreen();
            state.RoomPrefab = room;
            return state.gameObject;
        }

        #endregion

        #region Screens

        private static ModWarningScreen BuildModWarningScreen()
        {
            ModWarningScreen screen = ModScreen<ModWarningScreen>("ModWarningScreen");
            screen.DescriptionText = Make<TextMeshPro>("Description", screen.gameObject);
            screen.EnableModsButton = ModButton("EnableMods", screen.gameObject);
            screen.DisableModsButton = ModButton("DisableMods", screen.gameObject);
            ModChildren(screen.gameObject, 1, screen.EnableModsButton, screen.DisableModsButton);
            return ModParents(screen);
        }

        private static ModManagerLoadingScreen BuildModManagerLoadingScreen()
        {
            ModManagerLoadingScreen screen = Make<ModManagerLoadingScreen>("ModManagerLoadingScreen");
            screen.LoadingText = ModTerm("Loading", screen.gameObject);
            return ModParents(screen);
        }

        private static ModManagerMainMenuScreen BuildModManagerMainMenuScreen()
        {
            ModManagerMainMenuScreen screen = ModScreen<ModManagerMainMenuScreen>("ModManagerMainMenuScreen");
            screen.SteamWorkshopBrowserButton = ModButton("SteamWorkshop", screen.gameObject);
            screen.ManageModsButton = ModButton("ManageMods", screen.gameObject);
            screen.ReturnToGameButton = ModButton("ReturnToGame", screen.gameObject);
            screen.DescriptionBox = Child("DescriptionBox", screen.gameObject);
            screen.DescriptionText = ModTerm("Description", screen.DescriptionBox);
            screen.DownloadingStatus = ModTerm("DownloadingStatus", screen.gameObject);
            return ModParents(screen);
        }

        private static ManageModsScreen BuildManageModsScreen()
        {
            ManageModsScreen screen = ModScreen<ManageModsScreen>("ManageModsScreen");
            screen.InstalledModEntryPrefab = BuildManageModEntry();
            screen.Status = ModTerm("Status", screen.gameObject);
            screen.ListLayoutParent = Child("List", screen.gameObject);
            screen.NextButton = ModButton("Next", screen.gameObject);
            screen.PrevButton = ModButton("Prev", screen.gameObject);
            screen.BackButton = ModButton("Back", screen.gameObject);
            return ModParents(screen);
        }

        private static ManageModEntry BuildManageModEntry()
        {
            ManageModEntry entry = Make<ManageModEntry>("ManageModEntry");
            entry.gameObject.AddComponent<Selectable>();
            entry.Title = Make<TextMeshProUGUI>("Title", entry.gameObject);
            entry.DownloadBar = Child("DownloadBar", entry.gameObject);
            entry.DownloadText = ModTerm("DownloadText", entry.DownloadBar);
            entry.PreviewImage = ModPreview(entry.gameObject);
            entry.ToggleButton = ModButton("Toggle", entry.gameObject);
            entry.ToggleButtonEnabled = Child("Enabled", entry.ToggleButton.gameObject);
            entry.ToggleButtonDisabled = Child("Disabled", entry.ToggleButton.gameObject);
            entry.ViewDetailsButton = ModButton("ViewDetails", entry.gameObject);
            return entry;
        }

        private static ModDetailScreen BuildModDetailScreen()
        {
            ModDetailScreen screen = ModScreen<ModDetailScreen>("ModDetailScreen");
            GameObject go = screen.gameObject;
            screen.TitleText = Make<TextMeshProUGUI>("Title", go);
            screen.ByText = ModTerm("By", go);
            screen.AuthorText = Make<TextMeshProUGUI>("Author", go);
            screen.DescriptionText = Make<TextMeshProUGUI>("Description", go);
            screen.NoDescriptionText = Make<TextMeshProUGUI>("NoDescription", go);
            screen.PreviewImage = ModPreview(go);
            screen.StatusPanel = Child("StatusPanel", go);
            screen.StatusText = ModTerm("Status", screen.StatusPanel);
            screen.FileSizeText = ModTerm("FileSize", screen.StatusPanel);
            screen.CollectionPanel = Child("CollectionPanel", go);
            screen.MoreChildItemsText = ModTerm("MoreChildItems", screen.CollectionPanel);
            screen.ChildItemEntryPrefab = BuildChildItemEntry();
            screen.TagsParent = Child("Tags", go);
            screen.TagPrefab = Child("Tag", null);
            ModTerm("Label", screen.TagPrefab);

            GameObject steam = Child("SteamObjects", go);
            screen.SteamObjects = new List<GameObject> { steam };
            screen.VoteUpButton = ModButton("VoteUp", steam);
            screen.VoteUpImage = Make<RawImage>("VoteUpImage", screen.VoteUpButton.gameObject);
            screen.VoteUpCount = Make<TextMeshProUGUI>("VoteUpCount", screen.VoteUpButton.gameObject);
            screen.VoteUpMaterial = ModMaterial("VoteUp");
            screen.VoteUpTransparentMaterial = ModMaterial("VoteUpTransparent");
            screen.VoteDownButton = ModButton("VoteDown", steam);
            screen.VoteDownImage = Make<RawImage>("VoteDownImage", screen.VoteDownButton.gameObject);
            screen.VoteDownCount = Make<TextMeshProUGUI>("VoteDownCount", screen.VoteDownButton.gameObject);
            screen.VoteDownMaterial = ModMaterial("VoteDown");
            screen.VoteDownTransparentMaterial = ModMaterial("VoteDownTransparent");
            screen.FavoriteButton = ModButton("Favorite", steam);
            screen.FavoriteButtonImage = Make<RawImage>("FavoriteImage", screen.FavoriteButton.gameObject);
            screen.FavoriteButtonMaterialFav = ModMaterial("Favorite");
            screen.FavoriteButtonMaterialNotFav = ModMaterial("NotFavorite");
            screen.SubscribeButton = ModButton("Subscribe", steam);
            screen.SubscribeButtonText = ModTerm("SubscribeText", screen.SubscribeButton.gameObject);
            screen.UnsubscribeButton = ModButton("Unsubscribe", steam);
            screen.OpenWorkshopButton = ModButton("OpenWorkshop", steam);
            screen.BackButton = ModButton("Back", go);
            return ModParents(screen);
        }

        private static ChildItemEntry BuildChildItemEntry()
        {
            ChildItemEntry entry = Make<ChildItemEntry>("ChildItemEntry");
            entry.Title = Make<TextMeshProUGUI>("Title", entry.gameObject);
            entry.Subscribed = Child("Subscribed", entry.gameObject);
            return entry;
        }

        private static SteamWorkshopCategorySelectScreen BuildSteamWorkshopCategorySelectScreen()
        {
            SteamWorkshopCategorySelectScreen screen = ModScreen<SteamWorkshopCategorySelectScreen>("SteamWorkshopCategorySelectScreen");
            screen.BrowseItemsButton = ModButton("BrowseItems", screen.gameObject);
            screen.BrowseCollectionsButton = ModButton("BrowseCollections", screen.gameObject);
            screen.BackButton = ModButton("Back", screen.gameObject);
            return ModParents(screen);
        }

        private static SteamWorkshopBrowserScreen BuildSteamWorkshopBrowserScreen()
        {
            SteamWorkshopBrowserScreen screen = ModScreen<SteamWorkshopBrowserScreen>("SteamWorkshopBrowserScreen");
            GameObject go = screen.gameObject;
            screen.SelectedButtonMaterial = ModMaterial("Selected");
            screen.DefaultButtonMaterial = ModMaterial("Default");
            screen.WorkshopBrowserEntryPrefab = BuildWorkshopBrowserEntry();
            SteamWorkshopBrowserTagButton tagButton = Make<SteamWorkshopBrowserTagButton>("TagButton");
            tagButton.gameObject.AddComponent<Selectable>();
            tagButton.gameObject.AddComponent<Image>();
            tagButton.Label = ModTerm("Label", tagButton.gameObject);
            screen.TagButtonPrefab = tagButton;
            screen.ScreenTitle = ModTerm("Title", go);
            screen.PageDisplay = ModTerm("PageDisplay", go);
            screen.Status = ModTerm("Status", go);
            screen.TagButtonsLayoutParent = Child("TagButtons", go);
            screen.ResultsListLayoutParent = Child("Results", go);
            screen.SortByDateButton = ModButton("SortByDate", go);
            screen.SortByDateButton.gameObject.AddComponent<Image>();
            screen.SortByVoteButton = ModButton("SortByVote", go);
            screen.SortByVoteButton.gameObject.AddComponent<Image>();
            screen.NextButton = ModButton("Next", go);
            screen.PrevButton = ModButton("Prev", go);
            screen.BackButton = ModButton("Back", go);
            return ModParents(screen);
        }

        private static WorkshopBrowserEntry BuildWorkshopBrowserEntry()
        {
            WorkshopBrowserEntry entry = Make<WorkshopBrowserEntry>("WorkshopBrowserEntry");
            entry.gameObject.AddComponent<Selectable>();
            entry.Title = Make<TextMeshProUGUI>("Title", entry.gameObject);
            entry.VoteUpCount = Make<TextMeshProUGUI>("VoteUpCount", entry.gameObject);
            entry.VoteUpImage = Make<RawImage>("VoteUpImage", entry.gameObject);
            entry.VoteUpMaterial = ModMaterial("VoteUp");
            entry.VoteUpMaterialGreen = ModMaterial("VoteUpGreen");
            entry.VoteDownCount = Make<TextMeshProUGUI>("VoteDownCount", entry.gameObject);
            entry.VoteDownImage = Make<RawImage>("VoteDownImage", entry.gameObject);
            entry.VoteDownMaterial = ModMaterial("VoteDown");
            entry.VoteDownMaterialRed = ModMaterial("VoteDownRed");
            entry.PreviewImage = ModPreview(entry.gameObject);
            return entry;
        }

        private static SteamWorkshopChildItemsPopup BuildSteamWorkshopChildItemsPopup()
        {
            SteamWorkshopChildItemsPopup screen = ModScreen<SteamWorkshopChildItemsPopup>("SteamWorkshopChildItemsPopup");
            screen.TitleText = Make<TextMeshProUGUI>("Title", screen.gameObject);
            screen.InfoText = ModTerm("Info", screen.gameObject);
            screen.RequiredItemsPanel = Child("RequiredItems", screen.gameObject);
            screen.MoreChildItemsText = ModTerm("MoreChildItems", screen.RequiredItemsPanel);
            screen.ChildItemEntryPrefab = BuildChildItemEntry();
            screen.SubscribeAllButton = ModButton("SubscribeAll", screen.gameObject);
            screen.ViewInWorkshopButton = ModButton("ViewInWorkshop", screen.gameObject);
            screen.BackButton = ModButton("Back", screen.gameObject);
            return ModParents(screen);
        }

        private static ModLoadingScreen BuildModLoadingScreen()
        {
            ModLoadingScreen screen = Make<ModLoadingScreen>("ModLoadingScreen");
            screen.LoadingText = ModTerm("Loading", screen.gameObject);
            screen.ModNameText = Make<TextMeshProUGUI>("ModName", screen.gameObject);
            screen.FilePathText = Make<TextMeshProUGUI>("FilePath", screen.gameObject);
            screen.RestartWarningText = Make<TextMeshProUGUI>("RestartWarning", screen.gameObject);
            return ModParents(screen);
        }

        private static ModManagerErrorScreen BuildModManagerErrorScreen()
        {
            ModManagerErrorScreen screen = ModScreen<ModManagerErrorScreen>("ModManagerErrorScreen");
            screen.ErrorText = ModTerm("Error", screen.gameObject);
            screen.ErrorCode = Make<TextMeshProUGUI>("ErrorCode", screen.gameObject);
            screen.BackButton = ModButton("Back", screen.gameObject);
            return ModParents(screen);
        }

        private static ModManagerManualInstructionScreen BuildModManagerManualInstructionScreen()
        {
            ModManagerManualInstructionScreen screen = ModScreen<ModManagerManualInstructionScreen>("ModManagerManualInstructionScreen");
            screen.OpenManualFolderButton = ModButton("OpenManualFolder", screen.gameObject);
            screen.ContinueButton = ModButton("Continue", screen.gameObject);
            return ModParents(screen);
        }

        #endregion

        #region Parts

        /// <summary>A screen whose root is the selectable that its buttons belong to, one under another unless the screen lays them out.</summary>
        private static T ModScreen<T>(string name) where T : MenuScreen
        {
            T screen = Make<T>(name);
            screen.gameObject.AddComponent<Selectable>().ChildRowLength = 1;
            return ModParents(screen);
        }

        /// <summary>The screen's buttons belong to its root selectable.</summary>
        private static T ModParents<T>(T screen) where T : MenuScreen
        {
            Selectable root = screen.GetComponent<Selectable>();
            if (root != null)
            {
                // Unity's GetComponentsInChildren also returns the Selectable on the screen's own
                // object, which is why the root is skipped below. Passing true takes in inactive
                // children as well.
                foreach (Selectable button in screen.GetComponentsInChildren<Selectable>(true))
                {
                    if (button != root)
                    {
                        button.Parent = root;
                    }
                }
            }
            return screen;
        }

        private static Selectable ModButton(string name, GameObject parent)
        {
            return Make<Selectable>(name, parent);
        }

        /// <summary>A root selectable's children laid out in rows.</summary>
        private static void ModChildren(GameObject root, int rowLength, params Selectable[] children)
        {
            Selectable selectable = root.GetComponent<Selectable>();
            selectable.ChildRowLength = rowLength;
            selectable.Children = children;
        }

        /// <summary>A text that the screens set by localization term.</summary>
        private static TextMeshProUGUI ModTerm(string name, GameObject parent)
        {
            TextMeshProUGUI text = Make<TextMeshProUGUI>(name, parent);
            text.gameObject.AddComponent<Localize>();
            return text;
        }

        private static RawImage ModPreview(GameObject parent)
        {
            RawImage image = Make<RawImage>("Preview", parent);
            image.gameObject.AddComponent<AspectRatioFitter>();
            return image;
        }

        private static Material ModMaterial(string name)
        {
            Material material = Blank();
            material.name = name;
            return material;
        }

        #endregion
    }
}

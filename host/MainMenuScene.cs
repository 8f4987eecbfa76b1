/*
 * Builds the MainMenu scene: audio and screen objects first, then five menu areas under one Menus
 * root, then the main camera with MainMenuController, which holds all five menu scripts. Each
 * Build method creates one area 100 units along x, from main at 0 to credits at 400, adds its GUI
 * script, wires buttons to that script's methods by name and returns the script. Every area has a
 * CameraTransform marker 10 units toward the camera, and the camera starts at the main menu's. The
 * achievement row and the level-locked dialog are built out of view, one as a prefab and the other
 * inactive.
 */
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The MainMenu scene: main menu, game setup, options, achievements and credits, each in its own area 100 units
    /// apart with its CameraTransform; the main camera (MainMenuController) moves between them.
    /// </summary>
    public static class MainMenuScene
    {
        public static void Register()
        {
            // Build runs only when the engine loads "MainMenu".
            Engine.RegisterScene("MainMenu", Build);
        }

        private static void Build()
        {
            // Made first, so their Awake and Start come before the menus' (the music's Start loads the settings).
            Kit.Audio();
            Kit.Obj("ScreenOrientationController", null, Vector3.zero).AddComponent<ScreenOrientationController>();
            Kit.Obj("Snow", null, new Vector3(0f, 2f, 0f)).AddComponent<ParticleEmitter>();

            GameObject menus = Kit.Obj("Menus", null, Vector3.zero);
            mainMenuGUI main = BuildMain(menus);
            gameSetupGUI setup = BuildGameSetup(menus);
            OptionsGUI options = BuildOptions(menus);
            AchievementsGUI achievements = BuildAchievements(menus);
            CreditsGUI credits = BuildCredits(menus);

            // Last, so that every menu has started when its Start shows the first menu.
            Camera camera = Kit.MakeCamera("MainCamera", "MainCamera", main.CameraTransform.position, Vector3.zero, 5f);
            MainMenuController controller = camera.gameObject.AddComponent<MainMenuController>();
            controller.MenuMain = main;
            controller.MenuGameSetup = setup;
            controller.MenuOptions = options;
            controller.MenuAchievements = achievements;
            controller.MenuCredits = credits;
            // At x = 500, 100 units beyond the credits area; it is a child of Menus at z = -10
            // like the other markers.
            controller.CameraPosLoading = Kit.Obj("CameraPosLoading", menus, new Vector3(500f, 0f, -10f)).transform;
        }

        private static Transform CameraTransform(GameObject area, float y)
        {
            // The marker lies 10 units in front of its area at z = -10; y shifts the view, as for
            // the main menu at -3.5.
            return Kit.Obj("CameraTransform", area, new Vector3(0f, y, -10f)).transform;
        }

        private static mainMenuGUI BuildMain(GameObject menus)
        {
            GameObject area = Kit.Obj("MenuMain", menus, Vector3.zero);
            mainMenuGUI gui = area.AddComponent<mainMenuGUI>();
            gui.CameraTransform = CameraTransform(area, -3.5f);
            // Background at y = -3.5, centred on the camera marker, and at z = 10 behind the
            // buttons at -3; its texture is requested by path through AssetLoadRequest rather than
            // set here.
            Kit.TextureRequest("Background", area, new Vector3(0f, -3.5f, 10f), "Textures/MenuBackground");
            GameObject water = Kit.Obj("Water", area, new Vector3(0f, -8f, 5f));
            // Water at y = -8, below the buttons; its surface is a quad whose blank material is
            // named waterSurface.
            water.AddComponent<waterAnimation>().waterSurface = Kit.Quad("waterSurface", water, Vector3.zero).gameObject;

            // Where the buttons end up; MenuWillBecomeVisible puts them off screen and they slide in.
            gui.ButtonPlayNow = Kit.Button("ButtonPlayNow", area, new Vector3(-3.5f, -0.5f, -3f), gui, "CustomGameClicked").gameObject;
            gui.ButtonOptions = Kit.Button("ButtonOptions", area, new Vector3(-3.5f, -3.5f, -3f), gui, "OptionsClicked").gameObject;
            gui.ButtonAchievements = Kit.Button("ButtonAchievements", area, new Vector3(-3.5f, -6f, -3f), gui, "AchievementsClicked").gameObject;
            gui.ButtonHelp = Kit.Button("ButtonHelp", area, new Vector3(5f, -3.4f, -3f), gui, "HelpClicked").gameObject;
            gui.ButtonQuit = Kit.Button("ButtonQuit", area, new Vector3(5f, -7.4f, -3f), gui, "QuitClicked").gameObject;
            // The two logo sprites declare no animations.
            gui.ImageLogo = Kit.Sprite("ImageLogo", area, new Vector3(-4.1f, 0.5f, -2f)).gameObject;
            gui.FFGLogo = Kit.Sprite("FFGLogo", area, new Vector3(0f, 0f, -1f)).gameObject;
            gui.LeftIceberg = Kit.Quad("LeftIceberg", area, new Vector3(-6f, -8f, 1f)).gameObject;
            gui.RightIceberg = Kit.Quad("RightIceberg", area, new Vector3(6f, -7f, 1f)).gameObject;
            gui.AngryPenguin = Kit.Obj("AngryPenguin", area, new Vector3(0f, -5f, -1f));
            gui.FishyPenguin = Kit.Obj("FishyPenguin", area, new Vector3(3f, -6f, -1f));
            // The penguin's eye shows the blink material while its animation scales it up.
            TextureController eye = Kit.Obj("EyeOpen", gui.AngryPenguin, new Vector3(0f, 1f, -0.1f)).AddComponent<TextureController>();
            // The surface quad's own material, named EyeSurface, becomes regular; blink is a
            // separate unnamed blank material.
            eye.surface = Kit.Quad("EyeSurface", eye.gameObject, Vector3.zero).gameObject;
            eye.regular = eye.surface.renderer.sharedMaterial;
            eye.blink = new Material();
            // Sfx tags the object AudioSFx and adds AudioSoundEffect; the AudioSource it returns
            // is what mainMenuGUI keeps.
            gui.AudioSFx = Kit.Sfx(Kit.Obj("AudioSFx", area, Vector3.zero));
            gui.AudioButtonAppear = new AudioClip("ButtonAppear");
            gui.AudioButtonAppeared = new AudioClip("ButtonAppeared");
            gui.AudioLogoAppear = new AudioClip("LogoAppear");

            // Below the screen until Play is tapped the first time.
            GameObject dialog = Kit.Obj("DialogTutorial", area, new Vector3(0f, -16f, 0f));
            // With the camera at y = -3.5 and orthographic size 5, the view spans y = -8.5 to 1.5,
            // so the dialog at -16 is out of sight.
            gui.DialogTutorial = dialog;
            Kit.Text("TextTutorial", dialog, new Vector3(0f, 1f, -1f), "First game? Learn how to play.");
            Kit.Button("TutorialDialogAccepted", dialog, new Vector3(-2f, -1f, -1f), gui, "TutorialDialogAccepted").Text = "Accept";
            Kit.Button("TutorialDialogSkipped", dialog, new Vector3(2f, -1f, -1f), gui, "TutorialDialogSkipped").Text = "Skip";
            return gui;
        }

        private static gameSetupGUI BuildGameSetup(GameObject menus)
        {
            GameObject area = Kit.Obj("MenuGameSetup", menus, new Vector3(100f, 0f, 0f));
            gameSetupGUI gui = area.AddComponent<gameSetupGUI>();
            // This marker is at world (100, 0, -10).
            gui.CameraTransform = CameraTransform(area, 0f);
            // Four seats in a two-by-two grid, with columns at x = -5 and -2.5 and rows at y = 3
            // and 0.5; each field gets the seat's toggle object, not its parent.
            gui.ButtonRed = Seat("ButtonRed", area, new Vector3(-5f, 3f, 0f));
            gui.ButtonGreen = Seat("ButtonGreen", area, new Vector3(-2.5f, 3f, 0f));
            gui.ButtonBlue = Seat("ButtonBlue", area, new Vector3(-5f, 0.5f, 0f));
            gui.ButtonYellow = Seat("ButtonYellow", area, new Vector3(-2.5f, 0.5f, 0f));
            // States in the order of the script's switch: easy, normal, hard.
            gui.ComputerDifficulty = Kit.Toggle("ComputerDifficulty", area, new Vector3(-3.75f, -2f, -1f), null, null, 3).gameObject;
            gui.ButtonPlay = Kit.Button("ButtonPlay", area, new Vector3(4.5f, -3.5f, -1f), gui, "ButtonTappedPlay").gameObject;
            gui.MenuButton = Kit.Button("MenuButton", area, new Vector3(-6f, -4.5f, -1f), gui, "ButtonTappedMenu").gameObject;
            // Previous and next level buttons sit either side of the level viewer at x = 3, at 0.5
            // and 5.5.
            Kit.Button("ButtonTappedPreviousLevel", area, new Vector3(0.5f, 1.5f, -1f), gui, "ButtonTappedPreviousLevel");
            Kit.Button("ButtonTappedNextLevel", area, new Vector3(5.5f, 1.5f, -1f), gui, "ButtonTappedNextLevel");

            GameObject viewerObject = Kit.Obj("LevelViewer", area, new Vector3(3f, 1.5f, 0f));
            gui.LevelViewer = viewerObject;
            Animation slide = viewerObject.AddComponent<Animation>();
            // Both slide clips last half a second and pass AnimationDone as the method name.
            slide.AddClip("GameSetupLevelNext", 0.5f, "AnimationDone");
            slide.AddClip("GameSetupLevelPrev", 0.5f, "AnimationDone");
            GameSetupLevelViewer viewer = viewerObject.AddComponent<GameSetupLevelViewer>();
            // The viewer keeps a reference back to gameSetupGUI.
            viewer.parent = gui;
            viewer.MaterialLevelCurrent = Kit.Quad("LevelCurrent", viewerObject, Vector3.zero).sharedMaterial;
            // Current level at the viewer's origin, the next 4 units to its right; the viewer
            // keeps both materials, not the quads.
            viewer.MaterialLevelNext = Kit.Quad("LevelNext", viewerObject, new Vector3(4f, 0f, 0f)).sharedMaterial;
            // Lies 1 unit in front of the current level and calls the viewer's own
            // LevelLockedButtonPressed.
            viewer.ButtonLocked = Kit.Button("ButtonLocked", viewerObject, new Vector3(0f, 0f, -1f), viewer, "LevelLockedButtonPressed").gameObject;

            // Shown over the setup (at -7.6, -4.7 from the viewer) when a locked level is tapped.
            GameObject dialog = Kit.Obj("LevelLockedDialogObject", viewerObject, new Vector3(-7.6f, -4.7f, -6f));
            // With the viewer at world (103, 1.5, 0), the dialog lands at (95.4, -3.2, -6), 6
            // units nearer the camera than the setup.
            viewer.LevelLockedDialogObject = dialog;
            // The icon declares one animation per name of AchievementManager.ID, in the order
            // Enum.GetNames returns them.
            viewer.ImageAchievement = Kit.Sprite("ImageAchievement", dialog, new Vector3(-2f, 0.5f, -1f), Kit.AchievementIcons);
            viewer.TextAchievementName = Kit.Text("TextAchievementName", dialog, new Vector3(0f, 1f, -1f), "");
            viewer.TextAchievementDescription = Kit.Text("TextAchievementDescription", dialog, new Vector3(0f, 0f, -1f), "");
            Kit.Button("DialogOKButtonPressed", dialog, new Vector3(0f, -1.5f, -1f), viewer, "DialogOKButtonPressed");
            // Built inactive with its children; the viewer holds it.
            dialog.SetActiveRecursively(false);
            return gui;
        }

        /// <summary>A seat: its GameSetupTypeButton on the toggle's parent, the penguin and the computer image.</summary>
        private static GameObject Seat(string name, GameObject area, Vector3 position)
        {
            // The seat's script sits on the parent at the seat position; the toggle one unit in
            // front invokes its TypeChanged.
            GameObject parent = Kit.Obj("ObjectParent", area, position);
            GameSetupTypeButton seat = parent.AddComponent<GameSetupTypeButton>();
            seat.ObjectParent = parent;
            // States: computer, human, empty.
            seat.button = Kit.Toggle(name, parent, new Vector3(0f, 0f, -1f), seat, "TypeChanged", 3);
            seat.MeshPenguin = Kit.Obj("MeshPenguin", parent, new Vector3(0f, 0.5f, 0f));
            // The penguin mesh has one "idle" clip and a skinned body child; ImageAI shares its
            // position 0.5 above the seat.
            seat.MeshPenguin.AddComponent<Animation>().AddClip("idle");
            Kit.Obj("PenguinBody", seat.MeshPenguin, Vector3.zero).AddComponent<SkinnedMeshRenderer>();
            seat.ImageAI = Kit.Sprite("ImageAI", parent, new Vector3(0f, 0.5f, 0f)).gameObject;
            seat.MaterialNormal = new Material();
            // Returns the toggle's object, which gameSetupGUI stores as the seat's button.
            return seat.button.gameObject;
        }

        private static OptionsGUI BuildOptions(GameObject menus)
        {
            GameObject area = Kit.Obj("MenuOptions", menus, new Vector3(200f, 0f, 0f));
            // OptionsGUI is the same type the Game scene uses; here it also gets Menu and Credits
            // buttons, and its sliders and toggle share the column x = 0, 2 units apart from y = 3
            // to -3.
            OptionsGUI gui = area.AddComponent<OptionsGUI>();
            gui.CameraTransform = CameraTransform(area, 0f);
            gui.SliderPlayerTurnDuration = Kit.Slider("SliderPlayerTurnDuration", area, new Vector3(0f, 3f, -1f), gui, "SliderChangedPlayerTurn");
            gui.SliderMusic = Kit.Slider("SliderMusic", area, new Vector3(0f, 1f, -1f), gui, "SliderChangedMusicVolume");
            gui.SliderSFx = Kit.Slider("SliderSFx", area, new Vector3(0f, -1f, -1f), gui, "SliderChangedSFxVolume");
            // Two states with no callback; OptionsGUI holds it by field.
            gui.ToggleShowScores = Kit.Toggle("ToggleShowScores", area, new Vector3(0f, -3f, -1f), null, null, 2);
            gui.MenuButton = Kit.Button("MenuButton", area, new Vector3(-6f, -4.5f, -1f), gui, "ButtonTappedMenu").gameObject;
            gui.CreditsButton = Kit.Button("CreditsButton", area, new Vector3(6f, -4.5f, -1f), gui, "ButtonTappedCredits").gameObject;
            return gui;
        }

        private static AchievementsGUI BuildAchievements(GameObject menus)
        {
            GameObject area = Kit.Obj("MenuAchievements", menus, new Vector3(300f, 0f, 0f));
            AchievementsGUI gui = area.AddComponent<AchievementsGUI>();
            gui.CameraTransform = CameraTransform(area, 0f);
            gui.AchievementsScrollList = Kit.Obj("AchievementsScrollList", area, new Vector3(0f, 1f, -1f)).AddComponent<UIScrollList>();
            // The list slider invokes nothing of its own.
            gui.ListSlider = Kit.Slider("ListSlider", area, new Vector3(5f, 0f, -1f), null, null);
            gui.MenuButton = Kit.Button("MenuButton", area, new Vector3(-6f, -4.5f, -1f), gui, "ButtonTappedMenu").gameObject;

            // The row prefab that the list copies, one for each achievement.
            GameObject row = Kit.Prefab("AchievementListItem");
            row.AddComponent<UIListItemContainer>();
            AchievementListItem parts = row.AddComponent<AchievementListItem>();
            parts.Title = Kit.Text("Title", row, new Vector3(0f, 0.3f, 0f), "");
            parts.Description = Kit.Text("Description", row, new Vector3(0f, -0.3f, 0f), "");
            // Uses the same icon names as the locked-level dialog.
            parts.Icon = Kit.Sprite("Icon", row, new Vector3(-3f, 0f, 0f), Kit.AchievementIcons);
            // BG declares "locked" at index 0 and "unlocked" at index 1, since Kit.Sprite adds
            // animations in the order given.
            parts.BG = Kit.Sprite("BG", row, new Vector3(0f, 0f, 0.1f), "locked", "unlocked");
            gui.AchievementListItem = row;
            return gui;
        }

        private static CreditsGUI BuildCredits(GameObject menus)
        {
            // The credits area at x = 400 is the last, with its marker at (400, 0, -10).
            GameObject area = Kit.Obj("MenuCredits", menus, new Vector3(400f, 0f, 0f));
            CreditsGUI gui = area.AddComponent<CreditsGUI>();
            gui.CameraTransform = CameraTransform(area, 0f);
            Kit.Text("TextCredits", area, new Vector3(0f, 2f, -1f), "Credits");
            gui.MenuButton = Kit.Button("MenuButton", area, new Vector3(-6f, -4.5f, -1f), gui, "ButtonTappedMenu").gameObject;
            return gui;
        }
    }
}

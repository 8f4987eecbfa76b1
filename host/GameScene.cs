/*
 * Builds the Game scene when the engine loads it: audio, a main camera over the board, animated
 * water, a GUI camera, the options menu and the in-game GUI set out at x = 100, and last the board
 * object with GameManager and the prefabs it copies. Build creates the objects and wires the
 * scripts to one another through their fields. The private helpers each make one kind of object,
 * such as a player panel, tile or penguin, and return it for Build to store. TilesManager and the
 * tile prefabs share the four highlight colours, and InGameGUI and OptionsGUI share the options
 * camera marker.
 */
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The Game scene as Unity would load it. The order of creation is the order of Start: audio first (every
    /// script plays sounds), then the options menu, InGameGUI on GUIParent, and last GameManager on tableTop,
    /// whose Start lays the board and reads what the GUI's Start set up.
    /// The board lies flat around the origin under the main camera; the GUI lies far off at x = 100, facing
    /// the GUI camera, which InGameGUI moves between the in-game, options and loading positions.
    /// </summary>
    public static class GameScene
    {
        /// <summary>
        /// The same four colour values go to TilesManager and to each tile prefab's tileMethods, so
        /// a player's highlight tint is identical in both places.
        /// </summary>
        private static readonly Color Red = new Color(1f, 0.4f, 0.4f), Green = new Color(0.4f, 1f, 0.4f),
            Blue = new Color(0.4f, 0.6f, 1f), Yellow = new Color(1f, 1f, 0.4f);

        public static void Register()
        {
            // Build runs only when the engine loads "Game", so Register has to be called before
            // that scene is loaded.
            Engine.RegisterScene("Game", Build);
        }

        private static void Build()
        {
            // Audio comes first so the ResourceLoader, music and AudioManager exist before any
            // script below starts and plays a sound.
            Kit.Audio();

            // x = 0.087 is the board centre that xOffset is computed from below, so the middle
            // column lies under this camera; the 84.3 degree pitch from 10 units up looks almost
            // straight down.
            Camera main = Kit.MakeCamera("MainCamera", "MainCamera", new Vector3(0.087f, 10f, -1f), new Vector3(84.3f, 0f, 0f), 1.6f);
            InGameCameraController cameraController = main.gameObject.AddComponent<InGameCameraController>();
            cameraController.zoomDistance = 1f;
            // Both zoom-out positions, for 4:3 and 3:2 screens, are set to the camera's starting
            // position, so they coincide in this scene.
            cameraController.CameraZoomOutTransform4by3 = main.transform.position;
            cameraController.CameraZoomOutTransform3by2 = main.transform.position;

            // Half a unit below the board plane, since yTileOffset is 0 below.
            GameObject water = Kit.Obj("Water", null, new Vector3(0f, -0.5f, 0f));
            // The animated surface is a child with a blank material named "Water".
            water.AddComponent<waterAnimation>().waterSurface = Surface("waterSurface", water, "Water");

            // Placed at z = 10 so it sees the GUI roots, which sit at z = 0, from 10 units away;
            // its 180 degree turn matches theirs.
            Camera guiCamera = Kit.MakeCamera("CameraGUI", "Untagged", new Vector3(100f, 0f, 10f), new Vector3(0f, 180f, 0f), 5f);

            // The in-game options menu, seen from CameraPosOptions. Its Back button calls InGameGUI.
            GameObject optionsMenu = GuiRoot("OptionsMenu", new Vector3(100f, 30f, 0f));
            OptionsGUI options = optionsMenu.AddComponent<OptionsGUI>();
            // The root and the GUI camera share the same 180 degree turn, so local x reads as
            // screen x: each label at x = -3 sits left of its control at x = 2, in rows 1.5 apart
            // from y = 3 down.
            Kit.Text("LabelTurnLimit", optionsMenu, new Vector3(-3f, 3f, 0f), "Turn time limit");
            // The slider names SliderChangedPlayerTurn on options as its method to invoke; the
            // other two sliders follow the same pattern with their own methods.
            options.SliderPlayerTurnDuration = Kit.Slider("SliderPlayerTurnDuration", optionsMenu, new Vector3(2f, 3f, 0f), options, "SliderChangedPlayerTurn");
            Kit.Text("LabelMusic", optionsMenu, new Vector3(-3f, 1.5f, 0f), "Music volume");
            options.SliderMusic = Kit.Slider("SliderMusic", optionsMenu, new Vector3(2f, 1.5f, 0f), options, "SliderChangedMusicVolume");
            Kit.Text("LabelSFx", optionsMenu, new Vector3(-3f, 0f, 0f), "Effects volume");
            options.SliderSFx = Kit.Slider("SliderSFx", optionsMenu, new Vector3(2f, 0f, 0f), options, "SliderChangedSFxVolume");
            Kit.Text("LabelShowScores", optionsMenu, new Vector3(-3f, -1.5f, 0f), "Show scores");
            // No script or method is given, so the toggle invokes nothing; OptionsGUI holds it
            // through ToggleShowScores.
            options.ToggleShowScores = Kit.Toggle("ToggleShowScores", optionsMenu, new Vector3(2f, -1.5f, 0f), null, null, 2);
            // The target script is null here and set to gui further down, once InGameGUI exists,
            // so OptionsBack is invoked on InGameGUI rather than on OptionsGUI.
            UIButton back = Kit.Button("MenuButton", optionsMenu, new Vector3(-5f, -4f, 0f), null, "OptionsBack");
            back.Text = "Back";
            options.MenuButton = back.gameObject;

            GameObject guiParent = GuiRoot("GUIParent", new Vector3(100f, 0f, 0f));
            InGameGUI gui = guiParent.AddComponent<InGameGUI>();
            back.scriptWithMethodToInvoke = gui;
            gui.controllerOptionsMenu = options;
            gui.GUICamera = guiCamera.gameObject;
            // Under GUIParent's 180 degree turn, local (0, 0, -10) becomes world (100, 0, 10), the
            // GUI camera's start; the options marker lands at (100, 30, 10), 10 units in front of
            // OptionsMenu at (100, 30, 0), and the loading marker at (100, 60, 10).
            gui.CameraPosInGame = Kit.Obj("CameraPosInGame", guiParent, new Vector3(0f, 0f, -10f));
            gui.CameraPosOptions = Kit.Obj("CameraPosOptions", guiParent, new Vector3(0f, 30f, -10f));
            gui.CameraPosLoading = Kit.Obj("CameraPosLoading", guiParent, new Vector3(0f, 60f, -10f));
            // OptionsGUI and InGameGUI hold the same marker object, so both refer to one position
            // for the options menu.
            options.CameraTransform = gui.CameraPosOptions.transform;
            gui.SoundNextPlayer = new AudioClip("NextPlayer");

            // The sidebar column is at x = 5.5; its z of 0.5 becomes world -0.5 under the turn,
            // putting it behind the buttons and panels at z = 0 as seen from the GUI camera.
            gui.SideBar = Kit.Obj("SideBar", guiParent, new Vector3(5.5f, 0f, 0.5f));
            gui.SideBar.AddComponent<PackedSprite>();
            UIButton menu = Kit.Button("MenuButton", guiParent, new Vector3(5.5f, 4f, 0f), gui, "MenuButtonPressed");
            menu.Text = "Menu";
            gui.MenuButton = menu.gameObject;
            // Four slot markers down the sidebar, 1.5 apart from y = 2.5 to y = -2.
            gui.PositionPlayer1 = Kit.Obj("PositionPlayer1", guiParent, new Vector3(5.5f, 2.5f, 0f));
            gui.PositionPlayer2 = Kit.Obj("PositionPlayer2", guiParent, new Vector3(5.5f, 1f, 0f));
            gui.PositionPlayer3 = Kit.Obj("PositionPlayer3", guiParent, new Vector3(5.5f, -0.5f, 0f));
            gui.PositionPlayer4 = Kit.Obj("PositionPlayer4", guiParent, new Vector3(5.5f, -2f, 0f));
            // Each panel copies its slot's local position once, Red into slot 1 through Yellow
            // into slot 4; the marker and the panel remain separate objects.
            gui.PlayerGUIRed = PlayerGUI("PlayerGUIRed", "pointsTxtCompRed", guiParent, gui.PositionPlayer1);
            gui.PlayerGUIGreen = PlayerGUI("PlayerGUIGreen", "pointsTxtCompGreen", guiParent, gui.PositionPlayer2);
            gui.PlayerGUIBlue = PlayerGUI("PlayerGUIBlue", "pointsTxtCompBlue", guiParent, gui.PositionPlayer3);
            gui.PlayerGUIYellow = PlayerGUI("PlayerGUIYellow", "pointsTxtCompYellow", guiParent, gui.PositionPlayer4);
            gui.PlayerTimeLimit = Kit.Obj("PlayerTimeLimit", guiParent, new Vector3(5.5f, -3.5f, 0f));
            Kit.Text("timeLimitTxt", gui.PlayerTimeLimit, Vector3.zero, "");
            gui.TextFrameRate = Kit.Text("TextFrameRate", guiParent, new Vector3(-6f, 4.5f, 0f), "");

            // The setup alert (hidden by InGameGUI.Start) and the play banner, off until DisplayPlayAlert.
            gui.AlertPanel = Kit.Obj("AlertPanel", guiParent, new Vector3(0f, 0f, -2f));
            // One "Setup" animation of half a second; the panel at local z = -2, with its children
            // a further -0.1, lies in front of the sidebar as seen from the camera.
            gui.AlertPanel.AddComponent<PackedSprite>().AddAnimation("Setup", 0.5f);
            gui.AlertTitle = Kit.Text("AlertTitle", gui.AlertPanel, new Vector3(0f, 1.5f, -0.1f), "");
            gui.AlertText = Kit.Text("AlertText", gui.AlertPanel, new Vector3(0f, 0f, -0.1f), "");
            Kit.Button("DismissCurrentAlert", gui.AlertPanel, new Vector3(0f, -1.5f, -0.1f), gui, "DismissCurrentAlert").Text = "OK";
            // At z = -3 the banner is in front of the alert panel; it and its children are then
            // deactivated.
            gui.AlertPlay = Kit.Text("AlertPlay", guiParent, new Vector3(0f, 0f, -3f), "Play!");
            gui.AlertPlay.gameObject.SetActiveRecursively(false);

            // The pause menu waits below the view until it slides up to (0, 0, -1).
            gui.PauseMenu = Kit.Obj("PauseMenu", guiParent, new Vector3(0f, -20f, -1f));
            // Two pages share the pause menu's origin, the normal page and the confirm-exit page,
            // and only the normal one starts active.
            gui.PauseMenuNormal = Kit.Obj("PauseMenuNormal", gui.PauseMenu, Vector3.zero);
            Kit.Text("LabelPaused", gui.PauseMenuNormal, new Vector3(0f, 3f, 0f), "Paused");
            // Each button is named after the InGameGUI method it calls, stacked 1.5 apart from y =
            // 1.5 to -3 under the Paused label.
            Kit.Button("ResumeGame", gui.PauseMenuNormal, new Vector3(0f, 1.5f, 0f), gui, "ResumeGame").Text = "Resume";
            Kit.Button("InGameOptions", gui.PauseMenuNormal, new Vector3(0f, 0f, 0f), gui, "InGameOptions").Text = "Options";
            Kit.Button("MainMenu", gui.PauseMenuNormal, new Vector3(0f, -1.5f, 0f), gui, "MainMenu").Text = "Main Menu";
            Kit.Button("EndGame", gui.PauseMenuNormal, new Vector3(0f, -3f, 0f), gui, "EndGame").Text = "End Game";
            gui.PauseMenuConfirmExit = Kit.Obj("PauseMenuConfirmExit", gui.PauseMenu, Vector3.zero);
            Kit.Text("LabelConfirmExit", gui.PauseMenuConfirmExit, new Vector3(0f, 1.5f, 0f), "Leave this game for the main menu?");
            Kit.Button("MainMenuConfirmed", gui.PauseMenuConfirmExit, new Vector3(-1.5f, 0f, 0f), gui, "MainMenuConfirmed").Text = "Yes";
            Kit.Button("MainMenuCancelled", gui.PauseMenuConfirmExit, new Vector3(1.5f, 0f, 0f), gui, "MainMenuCancelled").Text = "No";
            // Hidden so the two pages, which share one position, do not show together.
            gui.PauseMenuConfirmExit.SetActiveRecursively(false);

            // The board: GameManager lays tile_R_C at xOffset + C * 0.583 * tileSpacing, zOffset + R * tileSpacing,
            // centred under the main camera for the full board of 8 rows and 15 columns.
            GameObject tableTop = Kit.Obj("tableTop", null, Vector3.zero);
            // The tag and all four game components share this one object.
            tableTop.tag = "GameController";
            GameManager manager = tableTop.AddComponent<GameManager>();
            TilesManager tiles = tableTop.AddComponent<TilesManager>();
            tableTop.AddComponent<HelperMethods>();
            tableTop.AddComponent<AIMethods>();
            tiles.redHighlightColor = Red;
            tiles.greenHighlightColor = Green;
            tiles.blueHighlightColor = Blue;
            tiles.yellowHighlightColor = Yellow;
            manager.tileSpacing = 0.38f;
            // With tileSpacing 0.38, xOffset = 0.087 - 7 * 0.583 * 0.38 ≈ -1.464, so column 7 of
            // 0..14 lands at x = 0.087; zOffset = -1.33 puts rows 0..7 at z = -1.33 to 1.33,
            // centred on 0; zOffsetOdd is -1.14, half a spacing higher.
            manager.xOffset = 0.087f - 7f * 0.583f * manager.tileSpacing;
            manager.zOffset = -3.5f * manager.tileSpacing;
            manager.zOffsetOdd = -3f * manager.tileSpacing;
            // Tiles sit in the plane y = 0, half a unit above the water.
            manager.yTileOffset = 0f;
            manager.TimerTick = new AudioClip("TimerTick");
            manager.TimerEnd = new AudioClip("TimerEnd");

            // These three sprite prefabs are shared: every tile prefab's TileSprite points at the
            // same three objects.
            GameObject ripple = SpritePrefab("AnimationRipple", "Ripple");
            GameObject whale1 = SpritePrefab("AnimationWhale1", "Whale");
            GameObject whale2 = SpritePrefab("AnimationWhale2", "Whale");
            // The three tile prefabs differ only in name, which also names the material of their
            // tileMesh.
            manager.tile1Fish = TilePrefab("tile1Fish", ripple, whale1, whale2);
            manager.tile2Fish = TilePrefab("tile2Fish", ripple, whale1, whale2);
            manager.tile3Fish = TilePrefab("tile3Fish", ripple, whale1, whale2);
            manager.penguinRed = PenguinPrefab("penguinRed");
            manager.penguinGreen = PenguinPrefab("penguinGreen");
            manager.penguinBlue = PenguinPrefab("penguinBlue");
            manager.penguinYellow = PenguinPrefab("penguinYellow");
        }

        /// <summary>An object at the root, turned to face the GUI camera, which looks down -z.</summary>
        private static GameObject GuiRoot(string name, Vector3 position)
        {
            GameObject go = Kit.Obj(name, null, position);
            go.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
            return go;
        }

        /// <summary>A player's panel: its sprite (tinted when active) and its points text.</summary>
        private static GameObject PlayerGUI(string name, string pointsName, GameObject parent, GameObject position)
        {
            // Copying localPosition works because the panel and its marker share guiParent as
            // parent, so the same local position puts the panel on the marker.
            GameObject go = Kit.Obj(name, parent, position.transform.localPosition);
            go.AddComponent<PackedSprite>();
            // Points text starts at "0", 0.8 left of the panel's centre and 0.1 in front.
            Kit.Text(pointsName, go, new Vector3(-0.8f, 0f, -0.1f), "0");
            return go;
        }

        /// <summary>
        /// A child at the parent's origin drawn with a new blank material named by material; used
        /// for the water, tile faces, penguin shadows and eyes.
        /// </summary>
        private static GameObject Surface(string name, GameObject parent, string material)
        {
            GameObject go = Kit.Obj(name, parent, Vector3.zero);
            go.AddComponent<MeshRenderer>().sharedMaterial = Kit.Mat(material);
            return go;
        }

        /// <summary>A sprite whose one animation ends after half a second (and calls its complete delegate).</summary>
        private static GameObject SpritePrefab(string name, string animation)
        {
            GameObject go = Kit.Prefab(name);
            go.AddComponent<PackedSprite>().AddAnimation(animation, 0.5f);
            return go;
        }

        /// <summary>A tile: tagged "tile", hit by rays through its box, its look on the tileMesh child.</summary>
        private static GameObject TilePrefab(string name, GameObject ripple, GameObject whale1, GameObject whale2)
        {
            GameObject tile = Kit.Prefab(name);
            tile.tag = "tile";
            tile.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.1f, 0.34f);
            tileMethods methods = tile.AddComponent<tileMethods>();
            methods.tileMesh = Surface("tileMesh", tile, name);
            // Records the material Surface just assigned, the one named after the prefab, as the
            // tile's normal material.
            methods.tileNormalMat = methods.tileMesh.renderer.sharedMaterial;
            methods.tileMesh.AddComponent<PackedSprite>();
            TileSprite sprite = methods.tileMesh.AddComponent<TileSprite>();
            sprite.AnimationRipple = ripple;
            sprite.AnimationWhale1 = whale1;
            sprite.AnimationWhale2 = whale2;
            methods.RedColorHighlight = Red;
            methods.GreenColorHighlight = Green;
            methods.BlueColorHighlight = Blue;
            methods.YellowColorHighlight = Yellow;
            methods.AudioSink = new AudioClip("TileSink");
            return tile;
        }

        /// <summary>A penguin: tagged "penguin", hit by rays through a small sphere, with three animated meshes and a shadow.</summary>
        private static GameObject PenguinPrefab(string name)
        {
            GameObject penguin = Kit.Prefab(name);
            penguin.tag = "penguin";
            penguin.AddComponent<SphereCollider>().radius = 0.12f;
            penguinMethods methods = penguin.AddComponent<penguinMethods>();
            // Front and side meshes get a mover and eyelid; the back mesh passes null for both and
            // so gets no eye.
            methods.PenguinMeshForward = PenguinMesh("PenguinMeshForward", penguin, "f_mover", "f_eye_lowerlid");
            methods.PenguinMeshSide = PenguinMesh("PenguinMeshSide", penguin, "s_mover", "s_eye_open");
            methods.PenguinMeshBack = PenguinMesh("PenguinMeshBack", penguin, null, null);
            methods.penguinShadow = Surface("penguinShadow", penguin, "PenguinShadow");
            methods.SoundDeath1 = new AudioClip("PenguinDeath1");
            methods.SoundDeath2 = new AudioClip("PenguinDeath2");
            methods.SoundPlaced = new AudioClip("PenguinPlaced");
            methods.SoundSelected = new AudioClip("PenguinSelected");
            methods.SoundMovementLoop = new AudioClip("PenguinMovementLoop");
            return penguin;
        }

        /// <summary>A mesh with the clips penguinMethods plays; the front and side ones have the eye the blink
        /// mixes into, whose material TextureController swaps as the blink scales it.</summary>
        private static GameObject PenguinMesh(string name, GameObject penguin, string mover, string eye)
        {
            GameObject mesh = Kit.Obj(name, penguin, Vector3.zero);
            Animation animation = mesh.AddComponent<Animation>();
            // Eight clips last one second each; death takes penguinMethods' own duration and the
            // two blinks 0.3 seconds, and every mesh, the back one included, gets all eleven.
            foreach (string clip in new string[] {
                penguinMethods.kAnimationNameIdle, penguinMethods.kAnimationNameIdleHop, penguinMethods.kAnimationNameIdleImpatient,
                penguinMethods.kAnimationNameIdleAngry, penguinMethods.kAnimationNameIdleBeak, penguinMethods.kAnimationNameSelectIdle,
                penguinMethods.kAnimationNameSelectStart, penguinMethods.kAnimationNameWalk })
            {
                animation.AddClip(clip, 1f);
            }
            animation.AddClip(penguinMethods.kAnimationNameDeath, penguinMethods.kDeathAnimationDuration);
            animation.AddClip(penguinMethods.kAnimationNameBlinkFront, 0.3f);
            animation.AddClip(penguinMethods.kAnimationNameBlinkSide, 0.3f);
            if (eye != null)
            {
                // Nesting is mesh, then the mover child, then the eye surface with a blank
                // "PenguinEye" material.
                GameObject lid = Surface(eye, Kit.Obj(mover, mesh, Vector3.zero), "PenguinEye");
                TextureController texture = lid.AddComponent<TextureController>();
                texture.surface = lid;
                // regular is the eye's own material read back from its renderer, and blink a
                // separate blank material, so the two are distinct objects.
                texture.regular = lid.renderer.sharedMaterial;
                texture.blink = Kit.Mat("PenguinEyeBlink");
            }
            return mesh;
        }
    }
}

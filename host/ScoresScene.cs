/*
 * Builds the Scores scene in code and registers that builder under the name "Scores". Build
 * creates the audio, the camera and the scoresGUI root, then fills the root's fields with the
 * objects it makes. These are four colour cards, the winner flair, the draw prefab, the
 * achievement dialog and two buttons. Card hands its parts back through out parameters that point
 * straight at scoresGUI fields, so one call wires a colour's label, points, card, mesh and
 * computer image.
 */
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The Scores scene as Unity would load it: scoresGUI with a card per colour (scoresGUI places the cards of
    /// the game's players along y = 3.5 between x = -10 and 10; the test scores keep the places given here),
    /// the winner flair, the draw text prefab, the achievement dialog and the two buttons, seen by CameraScores.
    /// </summary>
    public static class ScoresScene
    {
        public static void Register()
        {
            Engine.RegisterScene("Scores", Build);
        }

        private static void Build()
        {
            Kit.Audio();

            // The same camera is also stored in scoresGUI.CameraScores below.
            Camera camera = Kit.MakeCamera("CameraScores", "MainCamera", new Vector3(0f, 0f, -10f), Vector3.zero, 9f);

            GameObject root = Kit.Obj("ScoresGUI", null, Vector3.zero);
            scoresGUI scores = root.AddComponent<scoresGUI>();
            scores.CameraScores = camera.gameObject;
            // The loading position sits at y 100, far above the cards at y 3.5 and out of this
            // camera's starting view.
            scores.CameraPosLoading = Kit.Obj("CameraPosLoading", null, new Vector3(0f, 100f, -10f)).transform;
            scores.SoundScoresCounting = new AudioClip("ScoresCounting");
            scores.SoundDrawReveal = new AudioClip("DrawReveal");
            scores.SoundWinnerReveal = new AudioClip("WinnerReveal");
            scores.SoundAchievementReveal = new AudioClip("AchievementReveal");

            // The x positions -10, -10/3, 10/3 and 10 are evenly spaced 20/3 apart across -10 to
            // 10.
            scores.PlayerParentBlue = Card("Blue", -10f, out scores.LabelPlayerPointsBlue, out scores.ImagePointsBlue,
                out scores.ImagePlayerCardBlue, out scores.MeshPlayerPenguinBlue, out scores.ImagePenguinAIBlue);
            scores.PlayerParentGreen = Card("Green", -10f / 3f, out scores.LabelPlayerPointsGreen, out scores.ImagePointsGreen,
                out scores.ImagePlayerCardGreen, out scores.MeshPlayerPenguinGreen, out scores.ImagePenguinAIGreen);
            scores.PlayerParentRed = Card("Red", 10f / 3f, out scores.LabelPlayerPointsRed, out scores.ImagePointsRed,
                out scores.ImagePlayerCardRed, out scores.MeshPlayerPenguinRed, out scores.ImagePenguinAIRed);
            scores.PlayerParentYellow = Card("Yellow", 10f, out scores.LabelPlayerPointsYellow, out scores.ImagePointsYellow,
                out scores.ImagePlayerCardYellow, out scores.MeshPlayerPenguinYellow, out scores.ImagePenguinAIYellow);

            // The flair waits out of view, shrunk, until scoresGUI moves it onto the winner's points.
            scores.WinnerFlairParent = Kit.Obj("WinnerFlairParent", null, new Vector3(0f, -50f, 0f));
            // A zero x and y scale also zeroes the children's lossyScale, so the show command
            // treats the flair and its text as unseen until scoresGUI grows them.
            scores.WinnerFlairParent.transform.localScale = new Vector3(0f, 0f, 1f);
            scores.GlowObject = Kit.Obj("GlowObject", scores.WinnerFlairParent, new Vector3(0f, 0f, 0.1f));
            scores.GlowObject.AddComponent<PackedSprite>();
            scores.WinnerObject = Kit.Text("WinnerObject", scores.WinnerFlairParent, new Vector3(0f, 1.5f, -0.2f), "Winner!").gameObject;

            // DrawObject is made through Kit.Prefab and then given its text here, rather than
            // being parented under the scene root.
            scores.DrawObject = Kit.Prefab("DrawObject");
            scores.DrawObject.AddComponent<SpriteText>().Text = "Draw!";

            scores.AchievementDialogObj = Kit.Obj("AchievementDialogObj", null, new Vector3(0f, -5f, -1f));
            scores.AchievementDialogObj.AddComponent<PackedSprite>();
            scores.AchievementTitle = Kit.Text("AchievementTitle", scores.AchievementDialogObj, new Vector3(0f, 0.5f, -0.1f), "");
            scores.AchievementIcon = Kit.Sprite("AchievementIcon", scores.AchievementDialogObj, new Vector3(-4f, 0f, -0.1f), Kit.AchievementIcons);
            // Deactivating the dialog and all its children keeps them out of tap and show until
            // scoresGUI activates them.
            scores.AchievementDialogObj.SetActiveRecursively(false);

            // Each button is bound to scoresGUI by the name of its handler. Both sit at y -8,
            // below the points.
            Kit.Button("ButtonClickedMenu", root, new Vector3(-5f, -8f, 0f), scores, "ButtonClickedMenu").Text = "Main Menu";
            Kit.Button("ButtonClickedPlayAgain", root, new Vector3(5f, -8f, 0f), scores, "ButtonClickedPlayAgain").Text = "Play Again";
        }

        /// <summary>A colour's card: its points (image and label) below, the card with the human's penguin mesh or the computer's image.</summary>
        private static GameObject Card(string colour, float x, out SpriteText label, out GameObject points, out GameObject card, out GameObject mesh, out GameObject ai)
        {
            // The card parent sits at y 3.5 and z -0.01, slightly in front of objects at z 0.
            GameObject parent = Kit.Obj("PlayerParent" + colour, null, new Vector3(x, 3.5f, -0.01f));
            card = Kit.Obj("ImagePlayerCard" + colour, parent, Vector3.zero);
            card.AddComponent<PackedSprite>();
            // The mesh and the Computer image share one local spot on the card, so only one of
            // them is meant to show for a player.
            mesh = Kit.Obj("MeshPlayerPenguin" + colour, card, new Vector3(0f, -1f, -0.1f));
            mesh.AddComponent<MeshRenderer>();
            ai = Kit.Text("ImagePenguinAI" + colour, card, new Vector3(0f, -1f, -0.1f), "Computer").gameObject;
            ai.AddComponent<PackedSprite>();
            // The points image hangs 5 units below the card, and its label sits 0.1 in front of
            // it.
            points = Kit.Obj("ImagePoints" + colour, parent, new Vector3(0f, -5f, 0f));
            points.AddComponent<PackedSprite>();
            label = Kit.Text("LabelPlayerPoints" + colour, points, new Vector3(0f, 0f, -0.1f), "0");
            return parent;
        }
    }
}

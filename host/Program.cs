/*
 * Runs the game from the console. Main registers the scene builders and loads the scene named by
 * the first argument, or MainMenu when there is none. It then lets two seconds pass and feeds each
 * line of standard input to Commands.Run, stopping at end of input or once Engine.QuitRequested is
 * set. Run splits a line into words and Do dispatches on the first word; every command that
 * returns true is followed by one Engine.Frame. FindObject picks the target by name or path suffix
 * among active objects, preferring one a camera sees. Show prints the visible controls and texts,
 * and in the Game scene it also prints the board from GameManager.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Host
{
    /// <summary>The start: loads a scene, then reads one command a line from standard input.</summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            // The four builders are registered before any load, so the first argument may name any
            // of them.
            Scenes.RegisterAll();
            // For example, running with the argument Scores opens the Scores scene instead of
            // MainMenu.
            Engine.LoadScene(args.Length > 0 ? args[0] : "MainMenu");
            // The opening plays before the first command, as a player watches the screen come up.
            Engine.Run(2f);
            string line;
            // The quit flag is tested before reading, so a command that requests quit ends the
            // loop without consuming another line.
            while (!Engine.QuitRequested && (line = Console.In.ReadLine()) != null)
            {
                Commands.Run(line, Console.Out);
            }
        }
    }

    public static class Scenes
    {
        public static void RegisterAll()
        {
            MainMenuScene.Register();
            HelpMenuScene.Register();
            GameScene.Register();
            ScoresScene.Register();
        }
    }

    /// <summary>The typed commands: tap, slide, key, wait, show. Each is followed by one frame (wait by its own).</summary>
    public static class Commands
    {
        public static void Run(string line, TextWriter output)
        {
            // Null separators split on any whitespace, and RemoveEmptyEntries drops the runs: "tap
            // Play" gives two words, while a blank line gives none and so no frame.
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            // Do returns false for rejected input and for wait, which advances time itself. A
            // frame therefore follows only tap, slide, key and show.
            if (words.Length > 0 && Do(words, output))
            {
                Engine.Frame();
            }
        }

        /// <summary>Does the command; false when it is said to be wrong and ignored, or when it ran its own frames.</summary>
        private static bool Do(string[] words, TextWriter output)
        {
            // Without a second word, arg is empty; key and wait then fail to parse it and report
            // the error.
            string arg = words.Length > 1 ? words[1] : "";
            float number;
            switch (words[0])
            {
                case "tap":
                    GameObject target = FindObject(arg, output);
                    if (target == null)
                    {
                        return false;
                    }
                    // An object without a UIControl is clicked at its screen point through
                    // Camera.main. A control is tapped directly instead.
                    UIControl control = target.GetComponent<UIControl>();
                    if (control == null)
                    {
                        Engine.ClickAt(Camera.main.WorldToScreenPoint(target.transform.position));
                    }
                    else if (control.controlIsEnabled)
                    {
                        control.Tap();
                    }
                    else
                    {
                        output.WriteLine(arg + " is disabled");
                    }
                    // A disabled control is reported but still counts as done, so a frame runs.
                    return true;
                case "slide":
                    GameObject sliderObject = FindObject(arg, output);
                    if (sliderObject == null)
                    {
                        return false;
                    }
                    UISlider slider = sliderObject.GetComponent<UISlider>();
                    // Slide needs a third word parsed with the invariant culture, so "0.5" is read
                    // the same under any system locale.
                    if (slider == null || words.Length < 3 || !float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                    {
                        output.WriteLine("not a slider or no value: " + string.Join(" ", words));
                        return false;
                    }
                    slider.Value = number;
                    return true;
                case "key":
                    KeyCode key;
                    // The match ignores case, so "escape" and "Escape" name the same KeyCode.
                    if (!Enum.TryParse(arg, true, out key))
                    {
                        output.WriteLine("no such key: " + arg);
                        return false;
                    }
                    Engine.PressKey(key);
                    return true;
                case "wait":
                    if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                    {
                        output.WriteLine("not a number of seconds: " + arg);
                        return false;
                    }
                    Engine.Run(number);
                    // Returning false stops Run from adding a frame after the time Engine.Run has
                    // already passed.
                    return false;
                case "show":
                    Show(output);
                    return true;
                default:
                    output.WriteLine("unknown command: " + string.Join(" ", words));
                    return false;
            }
        }

        /// <summary>An active scene object by name or by the end of its '/' path; one a camera sees first.</summary>
        private static GameObject FindObject(string name, TextWriter output)
        {
            // Prefixing "/" to both sides matches whole path segments only. "Play" matches
            // "Menu/Play" but not "Menu/AutoPlay", and "Menu/Play" matches by a longer suffix.
            List<GameObject> found = Engine.SceneObjects.Where(o => o.active && ("/" + PathOf(o)).EndsWith("/" + name)).ToList();
            if (found.Count == 0)
            {
                output.WriteLine("no such object: " + name);
                return null;
            }
            // A visible match wins over hidden ones with the same name. Otherwise the first match
            // in SceneObjects order is used.
            return found.FirstOrDefault(IsSeen) ?? found[0];
        }

        private static string PathOf(GameObject o)
        {
            // Walks up the parents; a child Play under MainMenu gives "MainMenu/Play".
            return o.transform.parent == null ? o.name : PathOf(o.transform.parent.gameObject) + "/" + o.name;
        }

        private static bool IsSeen(GameObject o)
        {
            // An object scaled to nothing (a dialog shrunk away) is not seen.
            Vector3 scale = o.transform.lossyScale;
            // lossyScale includes the parents' scale, so children of a parent with zero x or y
            // scale are also unseen.
            if (scale.x == 0f || scale.y == 0f)
            {
                return false;
            }
            foreach (Camera camera in Camera.allCameras)
            {
                Vector3 p = camera.WorldToScreenPoint(o.transform.position);
                // A positive z means the point is in front of that camera, and the one-pixel
                // margin keeps points on the screen edge. Any single camera is enough.
                if (p.z > 0f && p.x >= -1f && p.x <= Screen.width + 1f && p.y >= -1f && p.y <= Screen.height + 1f)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>The scene, what the cameras see, and in a game the board and whose turn it is.</summary>
        private static void Show(TextWriter output)
        {
            output.WriteLine("scene " + Engine.SceneName);
            List<GameObject> seen = Engine.SceneObjects.Where(o => o.active && IsSeen(o)).ToList();
            // A list of pages shows only the page it is scrolled to.
            HashSet<Transform> hidden = new HashSet<Transform>();
            foreach (UIScrollList list in seen.Select(o => o.GetComponent<UIScrollList>()).Where(l => l != null && l.sceneItems.Length > 0))
            {
                // For example, 4 items at ScrollPosition 0.6 give index 2, while 1.0 gives 4,
                // which is capped to 3.
                int index = Mathf.Min((int)(list.ScrollPosition * list.sceneItems.Length), list.sceneItems.Length - 1);
                foreach (GameObject item in list.sceneItems.Where((item, i) => i != index))
                {
                    hidden.Add(item.transform);
                }
            }
            foreach (GameObject o in seen)
            {
                Transform parent = o.transform.parent;
                // Skips hidden page items and their direct children, plus the children of
                // achievement rows, whose title and description the row's own line prints.
                if (hidden.Contains(o.transform) || (parent != null && (hidden.Contains(parent) || parent.GetComponent<AchievementListItem>() != null)))
                {
                    continue;
                }
                UIControl control = o.GetComponent<UIControl>();
                SpriteText text = o.GetComponent<SpriteText>();
                AchievementListItem row = o.GetComponent<AchievementListItem>();
                GameSetupLevelViewer viewer = o.GetComponent<GameSetupLevelViewer>();
                // Toggle and slider are tested before the plain control because both are
                // UIControls. The first matching kind decides the line, and objects that match
                // none print nothing.
                if (control is UIStateToggleBtn toggle)
                {
                    output.WriteLine(o.name + " toggle " + toggle.StateNum + Disabled(control));
                }
                else if (control is UISlider slider)
                {
                    // The value is printed with two decimals in the invariant culture, so 0.5
                    // prints as "0.50".
                    output.WriteLine(o.name + " slider " + slider.Value.ToString("0.00", CultureInfo.InvariantCulture) + Quoted(slider.Text) + Disabled(control));
                }
                else if (control != null)
                {
                    output.WriteLine(o.name + " button" + Quoted(control.Text) + Disabled(control));
                }
                else if (text != null)
                {
                    output.WriteLine(o.name + Quoted(text.Text));
                }
                else if (row != null)
                {
                    // A row is marked locked when its icon object is inactive.
                    output.WriteLine("achievement" + Quoted(row.Title.Text) + Quoted(row.Description.Text) + (row.Icon.gameObject.active ? "" : " locked"));
                }
                else if (viewer != null)
                {
                    output.WriteLine(o.name + " level " + viewer.GetCurrentLevelIndex());
                }
            }
            // The board is printed only in the Game scene, and only once GameManager.tilesArray
            // exists.
            if (Engine.SceneName == "Game" && GameManager.tilesArray != null)
            {
                ShowBoard(output);
            }
        }

        private static string Quoted(string text)
        {
            // Newlines become spaces so each object stays on one output line; empty or null text
            // adds nothing.
            return string.IsNullOrEmpty(text) ? "" : " \"" + text.Replace("\n", " ") + "\"";
        }

        private static string Disabled(UIControl control)
        {
            return control.controlIsEnabled ? "" : " disabled";
        }

        /// <summary>A row a line: a tile's fish count, the first letter of the colour of the penguin on it, '.' for no tile.</summary>
        private static void ShowBoard(TextWriter output)
        {
            for (int row = 0; row < GameManager.tilesArray.GetLength(0); row++)
            {
                char[] cells = new char[GameManager.tilesArray.GetLength(1)];
                for (int col = 0; col < cells.Length; col++)
                {
                    GameObject penguin = null;
                    // Missing tiles are tested first, so the penguin and fish lookups below only
                    // see existing tiles.
                    if (!HelperMethods.TileDoesExist(row, col))
                    {
                        cells[col] = '.';
                    }
                    else if (HelperMethods.TileHasPenguin(row, col, ref penguin) && penguin != null)
                    {
                        // The penguin's ownedBy indexes GameManager.players, and the first
                        // character of the colour name is shown, so Blue prints as 'B'.
                        cells[col] = GameManager.players[penguin.GetComponent<penguinMethods>().ownedBy].color.ToString()[0];
                    }
                    else
                    {
                        // The fish count is offset from '0', so 3 fish prints '3'.
                        cells[col] = (char)('0' + HelperMethods.GetTileForPos(row, col).GetComponent<tileMethods>().numberOfFish);
                    }
                }
                output.WriteLine(new string(cells));
            }
            // The range check keeps a negative or out-of-range playerTurn from indexing players;
            // in that case no turn line is printed.
            if (GameManager.players != null && GameManager.playerTurn >= 0 && GameManager.playerTurn < GameManager.players.Length)
            {
                Player player = GameManager.players[GameManager.playerTurn];
                output.WriteLine("turn " + player.color + " " + player.controller);
            }
        }
    }
}

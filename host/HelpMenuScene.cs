/*
 * Builds the HelpMenu scene: a camera, then one HelpGUIList object owning a scroll list with one
 * panel per entry of Pages, and three buttons that call its PrevItem, NextItem and
 * ButtonTappedMenu methods.
 */
using UnityEngine;

namespace Host
{
    /// <summary>The HelpMenu scene: the help pages in a scroll list, next and previous page, back to the menu.</summary>
    public static class HelpMenuScene
    {
        /// <summary>Page 2 is filled in by the script.</summary>
        private static readonly string[] Pages =
        {
            "Place your penguins, one at a time, on free one-fish tiles.",
            "",
            "A tile cut off from every penguin sinks. A penguin with no move left is removed and its owner scores its tile.",
            "The game ends when no penguin is left: the most fish wins.",
        };

        public static void Register()
        {
            // Build runs only when the engine loads "HelpMenu".
            Engine.RegisterScene("HelpMenu", Build);
        }

        private static void Build()
        {
            Kit.MakeCamera("MainCamera", "MainCamera", new Vector3(0f, 0f, -10f), Vector3.zero, 5f);
            GameObject go = Kit.Obj("HelpGUIList", null, Vector3.zero);
            HelpGUIList help = go.AddComponent<HelpGUIList>();
            help.ScrollList = Kit.Obj("ScrollList", go, new Vector3(0f, 0.5f, -1f)).AddComponent<UIScrollList>();
            GameObject[] items = new GameObject[Pages.Length];
            for (int i = 0; i < Pages.Length; i++)
            {
                // Names count from 1: index 0 makes Panel1 and textPanel1, so index 1, whose text
                // is empty, is page 2.
                items[i] = Kit.Obj("Panel" + (i + 1), help.ScrollList.gameObject, Vector3.zero);
                items[i].AddComponent<UIListItemContainer>();
                SpriteText text = Kit.Text("textPanel" + (i + 1), items[i], Vector3.zero, Pages[i]);
                if (i == 1)
                {
                    // The script fills in the text of page 2 and plays its "touch" picture.
                    help.textPanel2 = text;
                    // The picture sits 2 units above the text and declares one animation, "touch".
                    help.imagePanel2 = Kit.Sprite("imagePanel2", items[i], new Vector3(0f, 2f, 0f), "touch");
                }
            }
            // The list receives the panels in the order of Pages.
            help.ScrollList.sceneItems = items;
            Kit.Button("PrevItem", go, new Vector3(-5.5f, -4f, -1f), help, "PrevItem");
            Kit.Button("NextItem", go, new Vector3(5.5f, -4f, -1f), help, "NextItem");
            // At the top left, opposite the page buttons in the bottom corners.
            Kit.Button("ButtonTappedMenu", go, new Vector3(-5.5f, 4f, -1f), help, "ButtonTappedMenu");
        }
    }
}

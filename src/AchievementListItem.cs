/*
 * Holds references to one achievement row's title, description, icon and background sprites.
 */
using UnityEngine;

public class AchievementListItem : MonoBehaviour {
    public SpriteText Title;
    public SpriteText Description;
    public PackedSprite Icon;
    public PackedSprite BG;
}

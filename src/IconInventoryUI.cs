/*
 * Picks the image on enable: an assigned icon wins, otherwise a present character shows its action
 * or exploration icon by current mode.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

public class IconInventoryUI : CharacterInventoryUI
{
    public Image image;
    public Sprite icon;

    public override void OnEnable()
    {
        base.OnEnable();
        if (character != null && !icon)
        {
            image.sprite = (character.CurrentMode == Mode.Action) ? character.Person.actionIcon : character.Person.explorationIcon;
        }
        else if (icon)
        {
            image.sprite = icon;
        }
    }
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Displays the icon of the current active player, based on its current mode
/// </summary>
public class SetPlayerIcon : MonoBehaviour
{
    void OnEnable()
    {
        GetComponent<Image>().sprite = Character.GetPlayer().CurrentMode == Mode.Action ? 
            Character.GetPlayer().person.actionIcon : 
            Character.GetPlayer().person.explorationIcon;
    }
}

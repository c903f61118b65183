/*
 * PickUp loads the Hotspot on this object for the current player, in the player's current mode,
 * when a player exists.
 */
using UnityEngine;

public class ARItemBridge : MonoBehaviour
{
    public void PickUp()
    {
        Character player=Character.GetPlayer();

        if(player)
        {
            Hotspot hotspot=GetComponent<Hotspot>();

            hotspot.Load(player.CurrentMode, player, true);
        }
    }
}

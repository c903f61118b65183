/*
 * Holds a character's combat skill for each weapon kind and returns the one matching a weapon.
 */
using UnityEngine;

[System.Serializable]
public struct CombatStats
{
    public int fist;
    public int knife;
    public int firearm;

    public int GetStat(Weapon weapon)
    {
        // No weapon means bare hands, so fist; any other Weapon subtype logs an error and yields
        // 0.
        if(weapon == null)
        {
            return fist;
        }
        else if(weapon is Firearm)
        {
            return firearm;
        }
        else if(weapon is Knife)
        {
            return knife;
        }
        Debug.LogError(weapon.name + " = Weapon Type not found!");
        return 0;
    }
}

/*
 * Gives a passive NPC brain whose Think, Counterattack and DrawGizmos do nothing, so it never
 * aims, moves or fights back.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "civilian", menuName = "Brain/NPC/Civilian")]
public class Civilian : Npc
{
    public override void Think(Character character)
    {
        
    }

    public override void Counterattack(Character character, Target target)
    {
        
    }

    public override void DrawGizmos(Character character)
    {
        
    }
}

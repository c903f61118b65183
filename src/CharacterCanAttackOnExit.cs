/*
 * On leaving the animator state, sets the Character's attack permission after a delay by invoking
 * CanAttackTrue or CanAttackFalse by name.
 */
using UnityEngine;

public class CharacterCanAttackOnExit : StateMachineBehaviour
{
    public bool canAttack;
    public bool waitWeaponTime = true;

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        float delayTime = 0f;
        Character character = animator.GetComponent<Character>();

        if (waitWeaponTime)
        {
            if (character.HeldWeapon != null)
            {
                // The delay is drawn from the held weapon's range, or from the fist range when
                // empty-handed. It stays 0 when waitWeaponTime is off.
                delayTime = character.HeldWeapon.animationAttackDelay.Random();
            }
            else
            {
                delayTime = CombatSettings.Instance.fistAnimationAttackDelay.Random();
            }
        }

        // Invoke looks the method up by its string name, so renaming either Character method stops
        // this from running.
        character.Invoke(canAttack ? "CanAttackTrue" : "CanAttackFalse", delayTime);
    }
}

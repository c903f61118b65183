/*
 * Asset holding a faction's health bar colour, which Healthbar.Setup applies to the fill image.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "faction", menuName = "Character/Faction")]
public class Faction : ScriptableObject {
	public Color healthBarColor;
}

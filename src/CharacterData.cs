/*
 * Saved record of one playable character: health and inventory. A class, so callers that take an
 * element of LevelStatus.charactersData and write to it change the saved record itself.
 */
[System.Serializable]
public class CharacterData
{
	public int health;
	public Inventory inventory = new Inventory();
}

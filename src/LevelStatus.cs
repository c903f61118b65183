/*
 * The state of the level being played: the selected playable character and the saved record of
 * each playable character, indexed by (int)SelectableCharacter.
 */
[System.Serializable]
public class LevelStatus
{
	public SelectableCharacter selectableCharacters;
	public CharacterData[] charactersData = { new CharacterData(), new CharacterData(), new CharacterData() };
}

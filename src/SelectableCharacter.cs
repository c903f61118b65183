/*
 * The playable main characters, used as indexes into LevelStatus.charactersData (same order as the
 * AR bases: 0 Lele, 1 Aureliano, 2 Spadino); Everyone is no single character and is never an index.
 */
public enum SelectableCharacter
{
	Lele,
	Aureliano,
	Spadino,
	Everyone
}

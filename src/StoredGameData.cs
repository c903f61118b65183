/*
 * Everything StoredGameDataManager saves: the current level (1-based) and whether it was completed,
 * how many levels are unlocked, the current level status and the item hidden in the AR base.
 */
[System.Serializable]
public class StoredGameData
{
	public int currentLevelIndex = 1;
	public int unlockedLevels = 1;
	public bool levelCompleted;
	public LevelStatus currentLevelStatus = new LevelStatus();
	public ARItem hiddenItem;
}

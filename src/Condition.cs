/*
 * A progress check that gates UI objects and share choices: it holds once the given level
 * (1-based) is unlocked in the saved game, so unlocking levels and re-running Init updates them.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "condition", menuName = "Data/Condition")]
public class Condition : ScriptableObject
{
	public int levelIndex;

	public bool CheckCondition()
	{
		return StoredGameDataManager.instance.storedGameData.unlockedLevels >= levelIndex;
	}
}

/*
 * Keeps the shared game data asset: the three playable characters' Person records, their base
 * positions, AR prefabs and meeting dialogues, reached through a lazily cached static Instance. In
 * the inspector, changing a base collider runs BaseChanged, which copies each collider's centre
 * into basesPositions so the stored vectors follow the dragged map objects. The conversion methods
 * map between Person assets and the SelectableCharacter enum. GetSpeaker picks the other character
 * named in a two-part speaker name.
 */
using UnityEngine;
using Sirenix.OdinInspector;

[CreateAssetMenu(fileName = "GameDataSettings", menuName = "Settings/GameDataSettings")]
public class GameDataSettings : ScriptableObject
{
	private static GameDataSettings instance;

	[Title("Main Characters Person")]
	public Person lele;
	[Title("Main Characters Person")]
	public Person aureliano;
	[Title("Main Characters Person")]
	public Person spadino;

	[Title("Position Setter: Drag a location object from Map Scene")]
	[OnValueChanged("BaseChanged", false)]
	public Collider baseLele;
	[OnValueChanged("BaseChanged", false)]
	public Collider baseAureliano;
	[OnValueChanged("BaseChanged", false)]
	public Collider baseSpadino;
	[Title("Base Position: Edit values from Position Setter section")]
	public Vector3[] basesPositions;

	[Title("AR Base Prefabs (0 - Lele, 1 - Aureliano, 2 - Suburra)")]
	public GameObject[] ARBasesPrefabs;
	[Title("AR Levels Clue Prefabs")]
	public GameObject[] ARLevelsClueRoomPrefab;
	[Title("Missing Item Model Prefab")]
	public GameObject missingItemModelPrefab;
	[Title("Default Level Status")]
	public LevelStatus firstLevelStatus;
	[Title("MeetingDialogues")]
	public Dialogue [] startDialogue;
	public Dialogue [] shareDialogue;
	public Dialogue [] noShareDialogue;
	public GameObject defaultClueObject;

	public static GameDataSettings Instance
	{
		get
		{
			if(!instance)
			{
				GameDataSettings [] temp  = Resources.FindObjectsOfTypeAll<GameDataSettings >();
				if(temp.Length > 0)
					instance = temp[0];	
				else
					instance = null;				
			}
			return instance;
		}
	}

	public void BaseChanged()
	{
		// The array is rebuilt whenever it is not exactly three long, which discards any stored
		// positions; slots 0, 1 and 2 belong to Lele, Aureliano and Spadino.
		if(basesPositions == null || basesPositions.Length!=3)
		{
			basesPositions = new Vector3[3];
		}
		// An unassigned collider leaves its slot as it was, which is zero right after a rebuild.
		if(baseLele!=null)
			basesPositions[0] = baseLele.bounds.center;
		if(baseAureliano!=null)
			basesPositions[1] = baseAureliano.bounds.center;
		if(baseSpadino!=null)
			basesPositions[2] = baseSpadino.bounds.center;
	}

	public SelectableCharacter PersonToSelectableCharacter(Person person)
	{
		// Matching is by reference against the three assigned Person fields, and any person that
		// matches none of them maps to Everyone.
		if(person == lele)
			return SelectableCharacter.Lele;
		else if(person == spadino)
			return SelectableCharacter.Spadino;
		else if(person == aureliano)
			return SelectableCharacter.Aureliano;
		else
			return SelectableCharacter.Everyone;
	}

	public Person SelectableCharacterToPerson(SelectableCharacter selectableCharacter)
	{
		switch (selectableCharacter)
		{
			case SelectableCharacter.Lele:
				return lele;
			case SelectableCharacter.Spadino:
				return spadino;
			case SelectableCharacter.Aureliano:
				return aureliano;
		}
		// Everyone and any other enum value have no single Person, so null is returned.
		return null;
	}

	public Person GetSpeaker(DialogueFragment fragment,Person activePlayer)
	{
		// The speaker name is split on the hyphen, such as "Lele-Spadino". With an active player
		// named Lele, otherPlayerName becomes Spadino. If the active player matches neither part,
		// the first part is used.
		string [] names = fragment.speaker.name.Split('-');
		string otherPlayerName = names[0] == activePlayer.name ? names[1] : names[0];
		switch(otherPlayerName)
		{
			case "Aureliano":
				return aureliano;
			case "Lele":
				return lele;
			case "Spadino":
				return spadino;
			default:
				return null;
		}
	}
}

/*
 * On scene load, the component listed first in its own allyStart array sets up the two ally start
 * points. If the stored level is completed, it reuses or spawns a character at each point and
 * fills it from the stored character data: health, inventory, person, mesh, faction, start
 * dialogue and exploration effect. If the level is not completed, it destroys any character
 * already placed under either point. Other AllyStart components in the array do nothing in Awake,
 * so the work runs once per pair.
 */
using UnityEngine;

public class AllyStart : MonoBehaviour
{
    public AllyStart[] allyStart;
    
    public Effect startExplorationEffect;
    
    private void Awake()
    {
        // Only the first entry acts, so the second start point does not repeat the setup. Index 0
        // and 1 of both stored arrays are read, so each must hold at least two entries.
        if (allyStart[0] == this && StoredGameDataManager.instance.storedGameData.levelCompleted)
        {
            CharacterData[] allyCharacterData = StoredGameDataManager.instance.GetOtherCharactersData();
            Person[] allyPersons = StoredGameDataManager.instance.GetOtherPersons();
            
            Character[] allies = new Character[2];
            // A character already placed under the point is reused. Otherwise the meeting prefab
            // is spawned at the point's position with this component's rotation.
            if (allyStart[0].transform.childCount == 0)
            {
                allies[0] = Instantiate(Settings.Instance.allyMeetingPrefab, allyStart[0].transform.position, transform.rotation).GetComponent<Character>();
            }
            else
            {
                allies[0] = allyStart[0].GetComponentInChildren<Character>();
            }
            
            if (allyStart[1].transform.childCount == 0)
            {
                allies[1] = Instantiate(Settings.Instance.allyMeetingPrefab, allyStart[1].transform.position, transform.rotation).GetComponent<Character>();
            }
            else
            {
                allies[1] = allyStart[1].GetComponentInChildren<Character>();
            }
            
            allies[0].CurrentHealth = allyCharacterData[0].health;
            allies[1].CurrentHealth = allyCharacterData[1].health;
            
            allies[0].inventory = new Inventory(allyCharacterData[0].inventory);
            allies[1].inventory = new Inventory(allyCharacterData[1].inventory);
            
            allies[0].Person = allyPersons[0];
            allies[1].Person = allyPersons[1];
            allies[0].SetPersonMesh();
            allies[1].SetPersonMesh();
            allies[0].faction = Settings.Instance.ally;
            allies[1].faction = Settings.Instance.ally;
            // allyStart[0] is this component, so each ally stays under its own start point.
            allies[0].transform.SetParent(this.transform);
            allies[1].transform.SetParent(allyStart[1].transform);
            // The dialogue index is the current level index minus one, so index 3 picks
            // startDialogue[2]. Both allies get the same dialogue.
            allies[0].dialogue = GameDataSettings.Instance.startDialogue[StoredGameDataManager.instance.GetCurrentLevelIndex() - 1];
            allies[1].dialogue = GameDataSettings.Instance.startDialogue[StoredGameDataManager.instance.GetCurrentLevelIndex() - 1];

            // This overwrites the first slot, so the prefab's Hotspot must already have at least
            // one exploration effect entry.
            allies[0].GetComponent<Hotspot>().explorationModeEffects[0] = startExplorationEffect;
            allies[1].GetComponent<Hotspot>().explorationModeEffects[0] = startExplorationEffect;
        }
        else if(allyStart[0] == this && !StoredGameDataManager.instance.storedGameData.levelCompleted)
        {
            if (allyStart[0].transform.childCount != 0)
            {
                // Only the first child of each point is removed, and Destroy takes effect at the
                // end of the frame.
                Destroy(allyStart[0].transform.GetChild(0).gameObject);
            }

            if (allyStart[1].transform.childCount != 0)
            {
                Destroy(allyStart[1].transform.GetChild(0).gameObject);
            }
            
        }
    }
}

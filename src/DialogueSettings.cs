/*
 * Holds dialogue tuning values in a ScriptableObject asset and exposes the first loaded copy
 * through a lazily cached static Instance. Other code reads balloon prefabs, colours, text timing
 * and language settings from it. GetTimeForAnswers turns the number of choices on screen into a
 * reply timeout.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;

[CreateAssetMenu(fileName = "dialogueSettings", menuName = "Settings/DialogueSettings")]
public class DialogueSettings : ScriptableObject {
	private static DialogueSettings instance;
	public static DialogueSettings Instance
	{
		get
		{
			if(!instance)
			{
				// FindObjectsOfTypeAll only sees assets that are already loaded. While no copy is
				// found, instance stays null and the search runs again on the next access instead
				// of caching the miss.
				DialogueSettings [] temp  = Resources.FindObjectsOfTypeAll<DialogueSettings >();
				if(temp.Length > 0)
					instance = temp[0];	
				else
					instance = null;				
			}
			return instance;
		}
	}

 	[System.Serializable]
    public class SystemLanguageToLanguageString
    {
        public SystemLanguage systemLanguage;
        public string convertedStringLanguage;
    }
    public List <SystemLanguageToLanguageString> languageSetter;

	//UI Settings
	[Title("UI Settings")]
	public GameObject npcBaloonPrefab;
	public GameObject playerBaloonPrefab;
	public GameObject choiceButtonPrefab;
	public GameObject inGameBaloonPrefab;
	public Person genericActivePlayerPerson;

	[Title("Time Settings")]
	public float timeMultiplierPerCharacter;
	public float tapsPerSecond;

	[Title("Dialogue Baloon")]
	public float timeCharacterDelay;
	public Color playerBalloonColor;
	public Color npcBalloonColor;

	[Title("Dialogue Option")]
	public Color optionDeactive;
	public Color optionActive;


	[Title("TimeForAnswering")]
	public float twoOptionsTime;
	public float threeOptionsTime;
	public float fourOptionsTime;

	[Title("Language")]
	[InfoBox("Language set to Default Language if system language not found in Language Setter")]
	public string defaultLanguage = "eng";
	public string language = "ita";
	/// <summary>
	/// Any count other than 2 or 3, including 0, 1 or 5, falls through to fourOptionsTime; for
	/// example 3 answers returns threeOptionsTime.
	/// </summary>
	public float GetTimeForAnswers(int answersCount)
	{
		if(answersCount == 2)
		{
			return twoOptionsTime;
		}else if(answersCount == 3)
		{
			return threeOptionsTime;
		}else
		{
			return fourOptionsTime;
		}
	}
}

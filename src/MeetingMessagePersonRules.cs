/*
 * Maps each selected character to the Person who sends its meeting messages.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Which main character sends the meeting messages to each selected player.
[CreateAssetMenu(fileName = "MeetingMessagePersonRules", menuName = "Settings/Meeting Message Person Rules")]
public class MeetingMessagePersonRules : ScriptableObject
{
	[Serializable]
	public class Rule
	{
		public SelectableCharacter selected;
		public Person caller;
	}

	private static MeetingMessagePersonRules instance;

	public List<Rule> rules = new List<Rule>();

	public static MeetingMessagePersonRules Instance
	{
		get
		{
			if (!instance)
			{
				// Finds loaded assets only; the first found wins, and with none the search repeats
				// on the next read.
				MeetingMessagePersonRules[] results = Resources.FindObjectsOfTypeAll<MeetingMessagePersonRules>();
				instance = results.Length > 0 ? results[0] : null;
			}
			return instance;
		}
	}

	public Person GetCaller(SelectableCharacter selected)
	{
		// The first rule for that character wins; with no rule the caller is null.
		Rule rule = rules.Find(x => x.selected == selected);
		return rule != null ? rule.caller : null;
	}
}

/*
 * The language option of the settings screen: each click of its button moves
 * DialogueSettings.language to the next language code (the default one, then those of the language
 * setter) and reports it, so TextLanguageSetter texts refresh.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OptionLanguage : MonoBehaviour
{
	public event Action LanguageUpdated;

	Button button;

	private void OnEnable()
	{
		button = GetComponentInChildren<Button>();
		button.onClick.AddListener(NextLanguage);
	}

	private void OnDisable()
	{
		button.onClick.RemoveListener(NextLanguage);
	}

	void NextLanguage()
	{
		List<string> languages = new List<string> { DialogueSettings.Instance.defaultLanguage };
		foreach (DialogueSettings.SystemLanguageToLanguageString lang in DialogueSettings.Instance.languageSetter)
		{
			if (!languages.Contains(lang.convertedStringLanguage))
				languages.Add(lang.convertedStringLanguage);
		}

		int index = languages.IndexOf(DialogueSettings.Instance.language);
		DialogueSettings.Instance.language = languages[(index + 1) % languages.Count];

		if (LanguageUpdated != null)
			LanguageUpdated();
	}
}

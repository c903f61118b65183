/*
 * Reads the dialogue "trust" variable and, for each configured trust range that contains it,
 * writes that range's phrase and color into the optional text and panel.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.UI;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("UI")]
	public class SetTrustTextAndPanel : FsmStateAction
	{
		public Text trustText;
		public Image panel;

		public override void Reset()
		{
			trustText = null;
			panel = null;
		}

		public override void OnEnter()
		{
			foreach(TrustPhraseRange trustRange in CharacterSettings.Instance.trustPhrases)
			{
				// The value is parsed from its string form on every pass; every matching range is
				// applied in turn, so when ranges overlap the last match wins.
				if(trustRange.range.Within(float.Parse(DialogueManager.currentVariables["trust"].value), true))
				{
					if(trustText != null)
					{
						var phrase = trustRange.phrase.text.Get(DialogueSettings.Instance.language);
						// An empty phrase in the current language falls back to the default
						// language.
						if(phrase == string.Empty)
						{
							phrase = trustRange.phrase.text.Get(DialogueSettings.Instance.defaultLanguage);
						}
						trustText.text = phrase;
					}
					if(panel != null)
					{
						panel.color = trustRange.color;
					}
				}
			}
			Finish();
		}
	}
}

/*
 * Opens the configured URL with the platform's handler and finishes in the same frame.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("URL")]
	[Tooltip("open the url specified in URL")]
	public class OpenUrlAction : FsmStateAction
	{
		
		[RequiredField]
		public FsmString URL;
		
		public override void Reset()
		{
			URL.Value = "";
		}

		public override void OnEnter()
		{
			Application.OpenURL(URL.Value);
			Finish();
		}
	}
}

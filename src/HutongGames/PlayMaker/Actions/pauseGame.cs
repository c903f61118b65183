/*
 * Calls GameManager.SetGamePause(true) when the state is entered and finishes at once.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Utilities)]
	[Tooltip("Pause the game")]
	public class pauseGame : FsmStateAction
	{
		public override void OnEnter()
		{
			GameManager.SetGamePause(true);	
			Finish();
		}
	}
}

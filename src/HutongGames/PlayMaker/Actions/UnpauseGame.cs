/*
 * Calls GameManager.SetGamePause(false) when the state is entered and finishes at once.
 */
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Utilities)]
	[Tooltip("Unpause the game")]
	public class UnpauseGame : FsmStateAction
	{
		public override void OnEnter()
		{
			GameManager.SetGamePause(false);
			Finish();
		}
	}
}

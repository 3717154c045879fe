namespace Gameplay {
	/// <summary>
	/// Analytics events of the game, sent through the state machine's tracker.
	/// </summary>
	public class StartWarsStats : MonoBehaviourSingleton<StartWarsStats> {
		public void SeeOtherGamesClicked() {
			GameUI.States.StateMachine.get.googleAnalitycs.LogEvent("Title Screen", "See Other Games", "", 0);
		}
	}
}

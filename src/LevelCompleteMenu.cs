/*
 * Passes the completion menu's next-level, restart and selector buttons on to the
 * LevelCompleteScript instance.
 */
using UnityEngine;

public class LevelCompleteMenu : MonoBehaviour {

	public void handleMenuNextLevel() {
		LevelCompleteScript.instance.goToNextLevel ();
	}

	public void handleMenuRestartLevel() {
		LevelCompleteScript.instance.restartLevel ();
	}

	public void handleMenuGoToSelector() {
		LevelCompleteScript.instance.goToMenu ();
	}
}

/*
 * Main menu buttons: load scene index 1 to play, or quit.
 */
using UnityEngine;

public class MainMenuBehavior : MonoBehaviour {
	public void StartGame() {
		Application.LoadLevel(1);
	}

	public void QuitGame() {
		Application.Quit();
	}
}

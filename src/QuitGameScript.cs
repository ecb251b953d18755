/*
 * Handles Escape: in a level not yet completed it pauses, or leaves to the menu if already paused;
 * on the landing page it quits, and elsewhere it returns to the landing page.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class QuitGameScript : MonoBehaviour {
  private PauseMenu pauseMenu;
  private LevelCompleteScript lvlComplete;

  void Start() {
    pauseMenu = FindObjectOfType<PauseMenu>();
    lvlComplete = LevelCompleteScript.instance;
  }

  void Update() {
    if (Input.GetKeyDown(KeyCode.Escape)) { 
      if (pauseMenu && (lvlComplete == null || !lvlComplete.isCompleted)) {
        if (!PauseMenu.isPaused()) {
          pauseMenu.Pause (false);
        } else {
          pauseMenu.GoToMenu ();
        }
      } else if (SceneManager.GetActiveScene().buildIndex == Constants.SCENE_LANDING_PAGE) {
        Application.Quit();
      } else {
        ChangeScene c = FindObjectOfType<ChangeScene>();
        c.ChangeToScene(Constants.SCENE_LANDING_PAGE);
      }
    }
  }
}

using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public delegate void ContinueToNextScene();

/// <summary>
/// Fades out and loads another scene. Something that must happen between scenes (a dialog) sets
/// runThisBetweenScenes, and the scene loads when it calls the continuation.
/// </summary>
public class ChangeScene : MonoBehaviour {
    public static Action<ContinueToNextScene> runThisBetweenScenes;

    // Each scene fades in from black.
    void Start() {
        GetComponent<Fading>().BeginFade(-1);
    }

    public void ChangeToScene(int sceneIndex) {
        StartCoroutine(fadeAndChange(sceneIndex));
    }

    private IEnumerator fadeAndChange(int sceneIndex) {
        float fadeTime = GetComponent<Fading>().BeginFade(1);
        yield return new WaitForSeconds(fadeTime);
        changeScene(sceneIndex);
    }

    public void ChangeToNextScene() {
        ChangeToScene(SceneManager.GetActiveScene().buildIndex + 1);
    }

    /// <summary>
    /// From a level this is the level selector; from a menu, the menu before it.
    /// </summary>
    public void ChangeToPreviousScene() {
        int sceneIndex = SceneManager.GetActiveScene().buildIndex;
        ChangeToScene(sceneIndex > Constants.SCENE_LEVEL_SELECTOR ? Constants.SCENE_LEVEL_SELECTOR : sceneIndex - 1);
    }

    public static void changeScene(int sceneIndex) {
        if (LevelCompleteScript.instance) LevelCompleteScript.instance.closeMenu(true);
        // Menus have no pause menu; PersistentLevelObjects makes a new one in the next level.
        if (sceneIndex <= Constants.SCENE_LEVEL_SELECTOR && PersistentLevelObjects.pauseMenu) {
            Destroy(PersistentLevelObjects.pauseMenu.gameObject);
        }

        ContinueToNextScene loadScene = delegate { SceneManager.LoadScene(sceneIndex); };
        Action<ContinueToNextScene> runBetween = runThisBetweenScenes;
        runThisBetweenScenes = null;
        if (runBetween != null) runBetween(loadScene);
        else loadScene();
    }
}

/*
 * Opens dialog prefabs by index and closes them, tracking one open dialog in static state. A
 * dialog is shown either at once, pausing the game, or between scenes by handing ChangeScene a
 * delegate that keeps the scene-change callback for closeDialog to run. Closing logs an analytics
 * event and then continues the scene change or resumes play. The rate-app button opens the store
 * page and, when the app resumes, closes the dialog.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Analytics;

public class DialogManager : MonoBehaviour {

    public List<GameObject> dialogPrefabs;
    public static int RATE_AFTER_EPISODE = 1;
    public static int RATE_BETWEEN_LEVELS;

    public static DialogManager instance;

    private static GameObject dialog;
    private static ContinueToNextScene continueToNextScene;
    private static bool rateAppClicked = false;

    void Start() {
        instance = this;
    }

    public void loadDialogBetweenScenes(int dialogId) {
        // Nothing is shown here; the delegate runs when ChangeScene invokes it with the callback.
        ChangeScene.runThisBetweenScenes = delegate (ContinueToNextScene callback) {
            continueToNextScene = callback;
            dialog = Instantiate(instance.dialogPrefabs[dialogId]);
            Canvas canvas = dialog.GetComponent<Canvas>();
            canvas.worldCamera = Camera.main;
        };
    }

    public void loadDialog(int dialogId) {
        PauseMenu.instance.Pause(false, true);
        dialog = Instantiate(instance.dialogPrefabs[dialogId]);
        Canvas canvas = dialog.GetComponent<Canvas>();
        canvas.worldCamera = Camera.main;
    }

    public void closeDialog() {
        Destroy(dialog);
        Analytics.CustomEvent("rateDialogShown", new Dictionary<string, object>
        {
          { "level", PlayController.episodeInfo.getCurrentSection().getCurrentLevelName() },
          { "rated", rateAppClicked },
          { "isDebugBuild", Debug.isDebugBuild },
        });
        if (continueToNextScene != null) {
            continueToNextScene();
            // Cleared after use so a later close of an in-game dialog resumes play instead.
            continueToNextScene = null;
        } else {
            PauseMenu.instance.Play();
        }
    }

    public void openRateAppPage() {
        rateAppClicked = true;
        PlayerData.setSetting("appRated", true);
        Application.OpenURL("market://details?id=fi.quasalia.bouncybuddies");
    }

    void OnApplicationPause(bool pause) {
        if(!pause && rateAppClicked) {
            // closeDialog runs before the flag is cleared, so the analytics event records rated as
            // true.
            closeDialog();
            rateAppClicked = false;
        }
    }
}

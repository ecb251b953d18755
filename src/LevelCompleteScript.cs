/*
 * Waits until every Ball reports completed, then after a 1.5 second delay checks again before
 * marking the level done, pausing play, disabling touch, perhaps queuing a rate dialog, sending an
 * analytics event unless this is a replay, and showing the completion menu. The menu buttons call
 * back through the static instance to restart, advance or leave. Per-level properties live in a
 * dictionary keyed by build index, loaded from PlayerData on first access and saved on every
 * write. Start caches the balls, build index and animator, so it must run before levelCompleted.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using Object = UnityEngine.Object;

public class LevelCompleteScript : MonoBehaviour
{
    private Animator levelCompleteMenu;
    private Ball[] balls;
    /// <summary>
    /// Outer key is the scene build index cast to sbyte, and the inner map holds named properties
    /// such as "completed"; it stays null until the first get or set.
    /// </summary>
    private SerializableDictionary<sbyte, SerializableDictionary<string, object>> levelData;
    private int lvlIndex;

    public bool showRateDialog;

    [HideInInspector] public bool isCompleted;
    [HideInInspector] public bool isPaused;

    /// <summary>
    /// Set by restartLevel and never cleared here, so after a restart no later completion of this
    /// scene sends analytics.
    /// </summary>
    private bool isReplay;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so callers see null once this scene's object is gone.
    /// </summary>
    public static LevelCompleteScript instance;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        balls = FindObjectsOfType<Ball>();
        lvlIndex = SceneManager.GetActiveScene().buildIndex;

        levelCompleteMenu = PersistentLevelObjects.levelCompleteMenu.GetComponent<Animator>();
    }

    private void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// Only the Ball array cached in Start is checked, so balls created after Start are ignored.
    /// </summary>
    public void levelCompleted()
    {
        if (!isCompleted)
        {
            var completed = true;

            foreach (var ball in balls)
            {
                if (!ball.completed)
                {
                    completed = false;
                }
            }

            if (completed)
            {
                StartCoroutine(handleLevelComplete());
            }
        }
    }

    private IEnumerator handleLevelComplete()
    {
        yield return new WaitForSeconds(1.5f);

        // A second coroutine started during the delay finds isCompleted already set and exits, so
        // the completion steps run once.
        if (isCompleted) yield break;

        // The balls are checked again because one may have left its completed state during the
        // delay.
        var testCompleted = true;

        foreach (var ball in balls)
        {
            if (!ball.completed)
            {
                testCompleted = false;
            }
        }

        if (testCompleted)
        {
            isCompleted = true;
            PauseMenu.setPaused(true);
            PlayController.instance.disableTouch();

            // Read before "completed" is saved below, so it stays true for the analytics event on
            // the first clear.
            var isFirstLevelComplete = !(bool) getLevelProp("completed", false);
            if (Debug.isDebugBuild || isFirstLevelComplete)
            {
                var wasAppRated = PlayerData.getBooleanSetting("appRated", false);
                if (Debug.isDebugBuild || !wasAppRated)
                {
                    var nextLvlIndex = SceneManager.GetActiveScene().buildIndex + 1;

                    // Passing the current section's last level index triggers the end-of-episode
                    // rate dialog instead of the between-levels one.
                    if (nextLvlIndex > PlayController.episodeInfo.getCurrentSection().lastLvlIndex)
                    {
                        DialogManager.instance.loadDialogBetweenScenes(DialogManager.RATE_AFTER_EPISODE);
                    }
                    else if (showRateDialog)
                    {
                        DialogManager.instance.loadDialogBetweenScenes(DialogManager.RATE_BETWEEN_LEVELS);
                    }
                }

                setLevelProp("completed", true);
            }

            var section = PlayController.episodeInfo.getCurrentSection();
            if (section != null && !isReplay)
            {
                var param = new Dictionary<string, object>()
                {
                    {"level", PlayController.episodeInfo.getCurrentSection().getCurrentLevelName()},
                    {"timeInSeconds", PlayController.instance.levelSolveTime},
                    {"attempts", PlayController.instance.userAttemptsCount},
                    {"firstTime", isFirstLevelComplete},
                    {"hintsUsed", PauseMenu.instance.hintsWatched},
                    {"isDebugBuild", Debug.isDebugBuild}
                };

                // Builds "name:position;" for each Draggable, recording the layout the player
                // solved the level with.
                var solution = string.Empty;
                var draggables = FindObjectsOfType<Draggable>();
                foreach (var draggable in draggables)
                {
                    solution += draggable.name + ":" + draggable.transform.position + ";";
                }

                param.Add("solution", solution);

                Analytics.CustomEvent("levelComplete", param);
            }

            levelCompleteMenu.SetBool("levelComplete", true);
        }
    }

    /// <summary>
    /// Clears isCompleted so levelCompleted can fire again, and lowers the menu flag before the
    /// PlayController restart.
    /// </summary>
    public void restartLevel()
    {
        isCompleted = false;
        isReplay = true;
        PauseMenu.setPaused(false);
        levelCompleteMenu.SetBool("levelComplete", false);
        PlayController.instance.restartLevel();
    }

    public void pauseLevel()
    {
        // Each call flips the state, so two calls return the menu's "paused" flag to where it was.
        isPaused = !isPaused;
        levelCompleteMenu.SetBool("paused", isPaused);
    }

    public void goToNextLevel()
    {
        FindObjectOfType<ChangeScene>().ChangeToNextScene();
    }

    public void closeMenu(bool immediately)
    {
        levelCompleteMenu.SetBool("levelComplete", false);

        if (immediately)
        {
            // Jumps straight to the "No menu" state rather than waiting for the closing
            // transition.
            levelCompleteMenu.Play("No menu");
        }
    }

    public void goToMenu()
    {
        FindObjectOfType<ChangeScene>().ChangeToPreviousScene();
    }

    public object getLevelProp(string propName, object defaultVal = null)
    {
        if (levelData == null)
        {
            levelData = PlayerData.loadLevelData();
        }

        // A build index of -1 returns the default and never touches the stored data.
        if (lvlIndex == -1) return defaultVal;

        if (levelData.ContainsKey((sbyte) lvlIndex))
        {
            try
            {
                // A level entry that lacks this property throws KeyNotFoundException, which is
                // turned into the default; with build index 5 and no "completed" entry, the call
                // returns false.
                return levelData[(sbyte) lvlIndex][propName];
            }
            catch (KeyNotFoundException)
            {
                return defaultVal;
            }
        }

        return defaultVal;
    }

    public void setLevelProp(string propName, object value)
    {
        if (levelData == null)
        {
            levelData = PlayerData.loadLevelData();
        }

        // Creates the level's property map on its first write so the assignment below has a
        // target.
        if (!levelData.ContainsKey((sbyte) lvlIndex))
        {
            levelData[(sbyte) lvlIndex] = new SerializableDictionary<string, object>();
        }

        levelData[(sbyte) lvlIndex][propName] = value;

        // The whole dictionary is saved on every set, not only the property that changed.
        PlayerData.saveLevelData(levelData);
    }
}

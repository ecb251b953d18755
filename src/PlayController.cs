/*
 * Runs the play and stop cycle of a level and routes touches to draggable pieces. Start finds the
 * scene's draggables, collectables, enemy eyes and goal, creates the shared EpisodeInfo once, fits
 * the camera to the level sprite and starts a hint timer. Update turns each touch into grab, drag
 * and release calls, or into toggleState when it lands on empty space outside the UI. toggleState
 * flips isPlaying and passes the new value to every registered listener, which is how objects such
 * as Resetable switch between running and resetting.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class PlayController : MonoBehaviour {
  private bool isPlaying;
  private List<Draggable> draggables;
  private Collectable[] collectables;
  private BasketScript goal;

  /// <summary>
  /// Static, like episodeInfo, so the EpisodeInfo object created in Start survives scene loads and
  /// is built only once per run.
  /// </summary>
  private static GameObject episodeInfoGO;
  public static EpisodeInfo episodeInfo;
  public static float adShownTime;

  public static PlayController instance;
  private LevelCompleteScript levelCompleteScript;
  private EnemyEyeFollow[] enemyEyes;
  private List<Delegate> listeners = new List<Delegate>();
  /// <summary>
  /// One slot per touch index, so at most five fingers can hold pieces at once.
  /// </summary>
  private Draggable[] grabbed = new Draggable[5];
  /// <summary>
  /// Touch raycasts hit only layers 17 and 20.
  /// </summary>
  private int touchLayerMask = 1 << 17 | 1 << 20;
  private int _userAttemptsCount;
  private float _levelStartTime;
  private float _hintLastProposed;
  private int hintProposalIntervalInSec = 60;
  
  public int userAttemptsCount {
    get { return _userAttemptsCount; }
  }

  /// <summary>
  /// Unscaled seconds since the level started, minus paused time that reportPausedTime adds to the
  /// start. Example: start at 10, a 5 second pause, now 40 gives start 15 and 25 seconds.
  /// </summary>
  public int levelSolveTime {
    get { return (int) (Time.unscaledTime - _levelStartTime); }
  }
  
  /// <summary>
  /// Set in Awake so other scripts can reach instance from their own Start.
  /// </summary>
  private void Awake() {
    instance = this;
  }

  void Start() {
    isPlaying = false;
    levelCompleteScript = LevelCompleteScript.instance;
    goal = GameObject.FindObjectOfType<BasketScript>();
    
    Draggable[] draggablesArray = GameObject.FindObjectsOfType<Draggable>();
    foreach (Draggable draggable in draggablesArray)  {
      draggable.isMovable = true;
    }

    enemyEyes = GameObject.FindObjectsOfType<EnemyEyeFollow>();
    collectables = GameObject.FindObjectsOfType<Collectable>();
    if (episodeInfo == null) {
      episodeInfoGO = (GameObject)Instantiate(Resources.Load("EpisodeInfo"));
      episodeInfoGO.name = "EpisodeInfo";
      DontDestroyOnLoad (episodeInfoGO); 
      episodeInfo = episodeInfoGO.GetComponent<EpisodeInfo>();
    }

    // Only scenes with a LevelCompleteScript record their build index as the current level.
    if (levelCompleteScript != null) {
      episodeInfo.currentLevel = SceneManager.GetActiveScene ().buildIndex;
    }
    updateCameraWidth ();
    _levelStartTime = Time.unscaledTime;
    _hintLastProposed = Time.unscaledTime;
    // The interval is multiplied by the timeScale at Start because InvokeRepeating runs on scaled
    // time; at timeScale 2 it waits 120 scaled seconds, still 60 real ones. Without a goal no
    // hints are proposed.
    if (goal) {
      InvokeRepeating ("proposeHint", hintProposalIntervalInSec * Time.timeScale,
        hintProposalIntervalInSec * Time.timeScale);
    }
  }

  void proposeHint() {
    // _hintLastProposed is set only in Start, so once 60 unscaled seconds have passed, every call
    // highlights the hint button.
    if (Time.unscaledTime - _hintLastProposed > hintProposalIntervalInSec) {
      PauseMenu.instance.highlighHintButton ();
    }
  }
  
  /// <summary>
  /// Sizes the orthographic camera so the level sprite's width spans the screen while the visible
  /// height never drops below 0.5625 of that width. On 1080x1920 the ratio is 1.778, the factor
  /// stays 1, and orthographicSize is width*0.889. On 2560x1080 the ratio is 0.422, the factor
  /// 1.333, and the visible height stays width*0.5625 while 1.333 widths show. Without a
  /// SpriteRenderer the camera is left alone.
  /// </summary>
  public void updateCameraWidth() {
    if (GetComponent<SpriteRenderer>() != null) {
      Vector3 levelSize = GetComponent<SpriteRenderer>().bounds.size;

      float aspectRatioBoundsWidth = 0.5625f;
      float aspectRatioScreen = (float)Screen.height / Screen.width;
      float aspectRationDiff = aspectRatioBoundsWidth / aspectRatioScreen;
      float scaleSizeToScreen = (aspectRationDiff > 1 ? aspectRationDiff : 1);
      float camSize = scaleSizeToScreen * levelSize.x * aspectRatioScreen * 0.5f;
      Camera.main.orthographicSize = camSize;
    } 
  }

  internal void reportPausedTime(float pausedTime) {
    _levelStartTime += pausedTime;
  }

  internal void restartLevel() {
    _levelStartTime = Time.unscaledTime;
    // forceRestart makes toggleState stop play even when already stopped, so listeners reset the
    // scene; the hint timer is then cancelled and not restarted here.
    toggleState (true);
    CancelInvoke ("proposeHint");
  }

  public void toggleState(bool forceRestart = false) {
    // Ignored once the level is completed or while paused.
    if ((levelCompleteScript != null && levelCompleteScript.isCompleted) || PauseMenu.isPaused()) return;

    // forceRestart always yields false; otherwise the state flips. Listeners get the new value
    // before the attempt count or collider change.
    isPlaying = !isPlaying && !forceRestart;
    foreach (Delegate l in listeners) {
      l.Invoke(isPlaying);
    }

    if (isPlaying && !forceRestart) {
      _userAttemptsCount++;
    } else {
      // Stopping re-enables the touch collider that disableTouch switches off, and in levels with
      // collectables deactivates the goal.
      GetComponent<BoxCollider2D>().enabled = true;
      if (collectables.Length > 0 && goal != null) {
        goal.disactivate();
      }
    }
  }

  public void disableTouch() {
    GetComponent<BoxCollider2D>().enabled = false;
  }

  public bool isStopped() {
    return !isPlaying;
  }

  public void RegisterListener(Delegate listener) {
    listeners.Add(listener);
  }

  public void navigate(int sceneIndex) {  
    ChangeScene.changeScene(sceneIndex);
  }
 
  void Update() {
    // Touch i pairs with grabbed[i]; touches past the fifth are ignored.
    for (int i = 0, touchCount = Mathf.Min(Input.touchCount, grabbed.Length); i < touchCount; i++) {
      Touch touch = Input.GetTouch(i);
      Vector3 worldPoint = Camera.main.ScreenToWorldPoint(touch.position);
      
      // A zero-direction raycast acts as a point test at the touch position.
      RaycastHit2D hit = Physics2D.Raycast(worldPoint, Vector2.zero, Mathf.Infinity, touchLayerMask);
      
      if (touch.phase == TouchPhase.Began) {
        Collider2D collider = hit.collider;
        if (collider != null && collider.gameObject.tag == "Draggable") {
          grabbed[i] = collider.gameObject.GetComponent<Draggable>();

          grabbed[i].HandleTapBegin(worldPoint);
        } else if (!EventSystem.current.IsPointerOverGameObject (touch.fingerId)) {
          toggleState ();
        }
      } else if (touch.phase == TouchPhase.Moved && grabbed[i] != null) {
        grabbed[i].HandleDrag(worldPoint);
        if (hit.transform) {
          foreach (EnemyEyeFollow enemyEye in enemyEyes) {
            enemyEye.LookAt(hit.transform.position);
          }
        }
      } else if (touch.phase == TouchPhase.Ended && grabbed[i] != null) {
        grabbed[i].HandleTouchEnd();
        grabbed[i] = null;

        foreach (EnemyEyeFollow enemyEye in enemyEyes) {
          enemyEye.Reset();
        }
      }
      
      // When an earlier finger lifts, later touches move down an index, so a held piece moves down
      // one slot to stay paired with its touch.
      if (i > 0 && grabbed[i-1] == null && grabbed[i] != null) {
        grabbed[i-1] = grabbed[i];
        grabbed[i] = null;
      }
    } 
    
    // The space key toggles play as well.
    if (Input.GetKeyUp (KeyCode.Space)) {
      toggleState();
    }
  }
}

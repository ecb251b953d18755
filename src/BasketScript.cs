using UnityEngine;

/// <summary>
/// The goal. While active, a ball that enters it is completed; in a level with Collectables it opens
/// only once all of them are caught.
/// </summary>
public class BasketScript : MonoBehaviour {
    private bool isActive;

    void Start() {
        isActive = FindObjectsOfType<Collectable>().Length == 0;
    }

    public void activate() {
        isActive = true;
    }

    public void disactivate() {
        isActive = false;
    }

    void OnTriggerEnter2D(Collider2D coll) {
        Ball ball = coll.GetComponent<Ball>();
        if (isActive && ball) {
            ball.completed = true;
            LevelCompleteScript.instance.levelCompleted();
        }
    }

    // LevelCompleteScript checks the balls again after its wait, so leaving cancels the win.
    void OnTriggerExit2D(Collider2D coll) {
        Ball ball = coll.GetComponent<Ball>();
        if (ball) ball.completed = false;
    }
}

/*
 * Moves a collectable enemy directly away from the closest Ball- or TNT-tagged object by 0.2 units
 * per physics step whenever that object is within about 3.9 units during play, and stops once the
 * enemy has been collected. The targets live in a static list that Awake clears and the first
 * Start to find it empty fills, so all enemies share one scan of the scene.
 */
using System.Collections.Generic;
using UnityEngine;

/* 
 * This class senses the ball's distance from itself.
 * If ball goes close by, this character will dodge it.
 */
public class EnemyDodge : MonoBehaviour {
    bool isPlaying = false;
    bool backToOriginalPos = true;

    private static List<GameObject> evadeThese;
    private Collectable collectable;

    private Vector2 originalPosition;
    private float rotationZ;

    void Awake() {
        if(evadeThese == null) {
            evadeThese = new List<GameObject>();
        }
        if(evadeThese.Count > 0) {
            evadeThese.Clear();
        }
    }

	// Use this for initialization
	void Start () {
        originalPosition = transform.position;
        collectable = GetComponent<Collectable>();
        if(evadeThese.Count == 0) {
            evadeThese.AddRange(GameObject.FindGameObjectsWithTag("Ball"));
            evadeThese.AddRange(GameObject.FindGameObjectsWithTag("TNT"));
        }
        if(PlayController.instance) {
            PlayController.instance.RegisterListener(delegate (bool isPlaying) { this.isPlaying = isPlaying; });
        }
	}

    void FixedUpdate() {
        if(collectable.isCollected()) {
            return;
        }
        if(isPlaying) {
            GameObject closestBall = null;
            float shortestDistance = float.PositiveInfinity;
            Vector3 diff;
            Vector3 position = transform.position;
            foreach (GameObject ball in evadeThese) {
                diff = ball.transform.position - position;
                float distance = diff.sqrMagnitude;
                if (distance < shortestDistance) {
                    shortestDistance = distance;
                    closestBall = ball.gameObject;
                }
            }
            // Compares squared distance, so 15 means about 3.87 units: a ball 3 units away (9)
            // triggers a dodge, one 4 units away (16) does not. With no targets shortestDistance
            // stays infinite and nothing moves.
            if(shortestDistance < 15) dodge(closestBall);
        }
    }

    void dodge(GameObject closestBall) {
        backToOriginalPos = false;
        // A negative step makes MoveTowards move away from the target.
        transform.position = Vector2.MoveTowards(transform.position, closestBall.transform.position, -0.2f);
    }
}

/*
 * Animates an eye and eyebrow that track a Ball found in Start: during play the pupil slides
 * toward the ball on a circle whose radius grows to 0.15, and the eyebrow rises further the closer
 * the ball comes. When play stops Reset clears lookingAtSomething, so the pupil radius and eyebrow
 * ease back to rest while the last target stays stored. Positions are local offsets from those
 * stored in Start, aimed from a fixed world point beside the eye.
 */
using UnityEngine;

public class EnemyEyeFollow : MonoBehaviour {
    [SerializeField] private GameObject eyeBall;
    [SerializeField] private GameObject eyeBrow;
    [SerializeField] private float EYEBROW_CURIOS_OFFSET = 0.15f;
    [SerializeField] private float EYEBROW_PANIC_OFFSET = 0.35f;

    private const float EYEBALL_RADIUS = 0.15f;
    private float eyeBallRadiusTemp;
    private float eyeBrowOffset = 0;

    private Transform ball;
    private Vector2 locationInWorldSpace;
    private Vector2 eyeOriginalLocation;
    private Vector2 eyeBrowOriginalLocation;
    private Vector2 lookAtPosition;
    private bool lookingAtSomething;
    private bool isPlaying = false;

    // Use this for initialization
    void Start() {
        eyeOriginalLocation = eyeBall.transform.localPosition;
        eyeBrowOriginalLocation = eyeBrow.transform.localPosition;
        ball = FindObjectOfType<Ball>().transform;

        locationInWorldSpace = eyeBall.transform.position;
        // Computed once, so later movement of the enemy does not change the reference point.
        locationInWorldSpace.x += EYEBALL_RADIUS;

        PlayController controller = FindObjectOfType<PlayController>();
        if (controller) {
            controller.RegisterListener(delegate (bool isPlaying) {
                this.isPlaying = isPlaying;
                if (isPlaying) LookAt(ball.position);
                else Reset();
            });
        }
    }

    // Update is called once per frame
    void Update() {
        if (lookingAtSomething && eyeBallRadiusTemp < EYEBALL_RADIUS) {
            // Widening by 0.005 per frame takes about 30 frames to reach 0.15; narrowing at 0.01
            // returns in about 15.
            eyeBallRadiusTemp += 0.005f;
        }
        else if ((!lookingAtSomething && eyeBallRadiusTemp > 0)) {
            eyeBallRadiusTemp -= 0.01f;
        }

        Vector2 originalWorldSpace = locationInWorldSpace;
        // Taken before lookAtPosition is refreshed below, so it uses the previous frame's target.
        Vector2 difference = lookAtPosition - originalWorldSpace;

        if (isPlaying) lookAtPosition = ball.position;

        if (lookingAtSomething) {
            // Panic raises the brow 0.015 per frame up to EYEBROW_PANIC_OFFSET (0.35 by default)
            // when the ball is within 4 units; at the cap the last branch lowers it 0.004, so it
            // hovers near the cap.
            if (isPlaying && difference.magnitude < 4 && eyeBrowOffset < EYEBROW_PANIC_OFFSET) {
                eyeBrowOffset += 0.015f; // Surprised/Panic!
                eyeBrow.transform.localPosition = new Vector2(eyeBrowOriginalLocation.x, eyeBrowOriginalLocation.y + eyeBrowOffset);
            }
            else if (eyeBrowOffset < EYEBROW_CURIOS_OFFSET && (difference.magnitude < 3 || isPlaying)) {
                eyeBrowOffset += 0.01f; // Curious!
                eyeBrow.transform.localPosition = new Vector2(eyeBrowOriginalLocation.x, eyeBrowOriginalLocation.y + eyeBrowOffset);
            }
            else if (eyeBrowOffset > 0) {
                eyeBrowOffset -= 0.004f; // Normal!
                eyeBrow.transform.localPosition = new Vector2(eyeBrowOriginalLocation.x, eyeBrowOriginalLocation.y + eyeBrowOffset);
            }
        }
        else if (eyeBrowOffset > 0) {
            eyeBrowOffset -= 0.01f; // Normal!
            eyeBrow.transform.localPosition = new Vector2(eyeBrowOriginalLocation.x, eyeBrowOriginalLocation.y + eyeBrowOffset);
        }

        // Too small a difference gives no usable direction, so the pupil stays where it is.
        if (difference.magnitude < 0.01f) {
            return;
        }
        float sign = (difference.y < 0) ? -1.0f : 1.0f;

        // Vector2.Angle is unsigned (0–180); the sign of y extends it to -180–180, e.g. a target
        // straight below gives -90 and puts the pupil its radius straight down.
        float angle = Vector2.Angle(Vector2.right, difference) * sign;

        float rad = angle * Mathf.PI / 180;
        eyeBall.transform.localPosition = new Vector2(eyeOriginalLocation.x + Mathf.Cos(rad) * eyeBallRadiusTemp, eyeOriginalLocation.y + Mathf.Sin(rad) * eyeBallRadiusTemp);
    }

    public void LookAt(Vector2 location) {
        lookAtPosition = location;
        lookingAtSomething = true;
    }

    public void Reset() {
        lookingAtSomething = false;
    }
}

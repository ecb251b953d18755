/*
 * Returns an object to its starting pose whenever play stops. Start records position and rotation
 * and registers a listener with the PlayController: play makes the rigidbody dynamic and clears
 * the reset trigger, while stop restores the pose, freezes the body as static and fires the
 * animator trigger.
 */
using UnityEngine;
using System.Collections;

public class Resetable : MonoBehaviour {
  private Quaternion rotation;
  private Vector3 position;
  private Rigidbody2D riggidBody;
  private Animator animator;

  [SerializeField] private bool resetAfterFrame;
  
  void Start() {
    rotation = transform.rotation;
    position = transform.position;
    riggidBody = GetComponent<Rigidbody2D>();
    animator = GetComponent<Animator>();

    PlayController controller = GameObject.FindObjectOfType<PlayController>();
    controller.RegisterListener(delegate(bool isPlaying) {
      if (isPlaying) {
        run();
      } else {
        reset();
      }
    });
  }
  
  void reset() {
    StartCoroutine(resetCoroutine());
  }

  IEnumerator resetCoroutine() {
    // With resetAfterFrame the pose is restored only after the current frame finishes rendering.
    if (resetAfterFrame) {
      yield return new WaitForEndOfFrame();
    }

    transform.position = position;
    transform.rotation = rotation;

    if (riggidBody != null) {
      riggidBody.bodyType = RigidbodyType2D.Static;
    }
    if (animator != null) {
      animator.SetTrigger("reseted");
    }
  }
  
  void run() {
    if (animator != null) {
      animator.ResetTrigger("reseted");
    }
    if (riggidBody != null) {
      riggidBody.bodyType = RigidbodyType2D.Dynamic;
    }
  }
}

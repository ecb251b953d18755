/*
 * Makes a pickup that, while play runs, is collected by touching any collider outside the Magnet
 * layer. Collecting plays a cycling sound, particles and animation and disables its own trigger;
 * once every Collectable found reports collected, it activates the basket and every Ball's shine.
 * A listener registered in Start calls reset when play stops, which re-enables the pickup and sets
 * isReturning so Update glides it back to the position recorded in Start. While playing and not
 * returning, a Magnet-tagged trigger nudges it every physics step.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Collectable : MonoBehaviour {
    public List<AudioClip> audioSamples;

    private bool collected;
    private Animator animator;
    private ParticleSystem particles;
    private CircleCollider2D collider;
    private DOTweenPath path;

    private Vector2 originalPosition;

    private bool isMagneted;
    private bool isReturning;
    private bool isPlaying;

    void Start() {
        animator = GetComponentInChildren<Animator>();
        // A random 0–1 offset keeps pickups from animating in step with each other.
        animator.SetFloat("offset", Random.Range(0f, 1f));
        particles = GetComponent<ParticleSystem>();
        collider = GetComponent<CircleCollider2D>();
        path = GetComponent<DOTweenPath>();

        if (path) path.forwardDirection = Vector3.forward;

        // Recorded before reset, because reset's return motion targets this position.
        originalPosition = transform.position;

        reset();

        PlayController controller = FindObjectOfType<PlayController>();
        if (controller) {
            controller.RegisterListener(delegate (bool isPlaying) {
                animator.SetBool("isPlaying", isPlaying);
                this.isPlaying = isPlaying;
                if (!isPlaying) reset();
            });
        }
    }

    public void reset() {
        collected = false;
        collider.enabled = true;
        isReturning = true;
        if(path) path.DOPlay();
        animator.SetBool("isCollected", false);
    }

    public bool isCollected() {
        return collected;
    }

    /// <summary>
    /// Shared across all Collectable instances, so successive collects anywhere in the scene step
    /// through audioSamples in turn: with three clips they play 0, 1, 2, 0.
    /// </summary>
    private static int sampleIndex;
    void OnTriggerEnter2D(Collider2D target) {
        if (isPlaying && target.gameObject.layer != LayerMask.NameToLayer("Magnet")) {
            collect(target.gameObject);
        }
    }

    void OnTriggerStay2D(Collider2D collision) {
        if (collision.gameObject.tag == "Magnet" && isPlaying && !isReturning) {
            isMagneted = true;
            transform.position += 0.05f * collision.transform.up;
        }
    }

    // Update is called once per frame
    void Update() {
        // MoveTowards caps each frame's step at 0.5 units, so a pickup 1.2 units away arrives in
        // three frames (0.5, 0.5, 0.2) and only then clears isReturning, which lets magnets pull
        // it again.
        if (isReturning) {
            if (Vector2.Distance(transform.position, originalPosition) > 0) {
                transform.position = Vector3.MoveTowards(transform.position, originalPosition, 0.5f);
            }
            else {
                isReturning = false;
            }
        }
    }

    public void collect(GameObject gameObject) {
        collected = true;
        if (path) path.DOPause();
        AudioSource audio = GetComponent<AudioSource>();
        // audioSamples must hold at least one clip; the modulo by Count divides by zero when it is
        // empty.
        AudioClip clip = audioSamples[sampleIndex++ % audioSamples.Count];
        if (audio) {
            audio.clip = clip;

            Rigidbody2D rb = gameObject.GetComponent<Rigidbody2D>();
            // Pitch scales with the collecting body's speed, e.g. 7 units/s gives 0.4 + 1 = 1.4;
            // with no Rigidbody2D or zero speed the previous pitch stays.
            if (rb != null && rb.velocity.magnitude > 0) {
                audio.pitch = 0.4f + rb.velocity.magnitude / 7;
            }
            audio.Play();
        }

        animator.SetBool("isCollected", true);
        particles.Play();
        // Disabling the trigger stops a second collect until reset turns it back on.
        collider.enabled = false;

        // If all are collected, activate the basket and make the balls shine.
        Collectable[] collectables = FindObjectsOfType<Collectable>();

        bool allCollected = true;
        foreach (Collectable collectable in collectables) {
            if (!collectable.isCollected()) {
                allCollected = false;
            }
        }

        if (allCollected) {
            BasketScript basket = FindObjectOfType<BasketScript>();
            if (basket != null) {
                basket.activate();
            }

            foreach (Ball ball in FindObjectsOfType<Ball>()) {
                ball.activateShine();
            }
        }
    }
}

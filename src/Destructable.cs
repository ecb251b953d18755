/*
 * Counts hits whose relative speed exceeds requiredHitPower while play is not stopped, fading
 * every child sprite by an equal share per hit and, on the last hit, hiding the sprites, disabling
 * the collider and playing the sound and particles. When resetable, reset runs each time play
 * stops and restores the count, collider and full opacity.
 */
using UnityEngine;

public class Destructable : MonoBehaviour {
    public int hitCount = 5;
    public int requiredHitPower = 8;
    public AudioClip explosionSound;
    public bool resetable = true;

    private int remainingCount;
    private float subtractPerHit;
    // Use this for initialization
    void Start () {
        remainingCount = hitCount;
        // With hitCount 5 each counted hit lowers alpha by 0.2: four hits leave 0.2 and the fifth
        // hides the sprites instead.
        subtractPerHit = 1f / hitCount;

        PlayController controller = FindObjectOfType<PlayController>();
        if (resetable)
        controller.RegisterListener(delegate (bool isPlaying) { 
            if(!isPlaying) {
                reset();   
            }
        });
	}

    void OnCollisionEnter2D(Collision2D col) {
        if(!PlayController.instance.isStopped()) {
            // Strictly greater: with requiredHitPower 8, an impact of exactly 8 does not count.
            if (col.relativeVelocity.magnitude > requiredHitPower) {
                remainingCount--;

                if (remainingCount > 0) {
                    foreach (SpriteRenderer child in GetComponentsInChildren<SpriteRenderer>()) {
                        Color col2 = child.color;
                        col2.a = child.color.a - subtractPerHit;
                        child.color = col2;
                    }
                } else {
                    foreach (SpriteRenderer child in GetComponentsInChildren<SpriteRenderer>()) {
                        child.enabled = false;
                    }

                    GetComponent<Collider2D>().enabled = false;

                    if(explosionSound != null) {
                        AudioManager.instance.PlaySound(explosionSound, 0.5f, 1f);
                    }
                    // A ParticleSystem on this same object is required here.
                    ParticleSystem particles = GetComponent<ParticleSystem>();
                    particles.Play();
                }
            }
        }
    }

    public void reset() {
        remainingCount = hitCount;
        GetComponent<Collider2D>().enabled = true;

        foreach (SpriteRenderer child in GetComponentsInChildren<SpriteRenderer>()) {
            Color col2 = child.color;
            col2.a = 1;
            child.color = col2;
            child.enabled = true;
        }
    }
}

using UnityEngine;

/// <summary>
/// The ball the player lets fall. The basket marks it completed, and it shines once every Collectable
/// is caught; both end when play stops, and its gravity scale is restored.
/// </summary>
public class Ball : MonoBehaviour {
    [HideInInspector] public bool completed;

    [SerializeField]
    private ParticleSystem shineParticles;

    void Start() {
        // Platforms flip the gravity scale; each play starts with the one the ball was made with.
        Rigidbody2D body = GetComponent<Rigidbody2D>();
        float gravityScale = body.gravityScale;
        PlayController.instance.RegisterListener(delegate (bool isPlaying) {
            if (!isPlaying) {
                body.gravityScale = gravityScale;
                completed = false;
                shineParticles.Stop();
            }
        });
    }

    public void activateShine() {
        shineParticles.Play();
    }
}

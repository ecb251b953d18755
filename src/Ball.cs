using UnityEngine;

/// <summary>
/// The ball the player lets fall. The basket marks it completed, and it shines once every Collectable
/// is caught; both end when play stops.
/// </summary>
public class Ball : MonoBehaviour {
    [HideInInspector] public bool completed;

    [SerializeField]
    private ParticleSystem shineParticles;

    void Start() {
        PlayController.instance.RegisterListener(delegate (bool isPlaying) {
            if (!isPlaying) {
                completed = false;
                shineParticles.Stop();
            }
        });
    }

    public void activateShine() {
        shineParticles.Play();
    }
}

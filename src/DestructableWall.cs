/*
 * Plays an animated wall break with explosion particles on destruct and restores the wall when
 * play stops, turning the BoxCollider2D back on and restarting the shine particles.
 */
using UnityEngine;

public class DestructableWall : MonoBehaviour {
    private Animator anim;

    [SerializeField]
    private ParticleSystem explosionParticles;
    [SerializeField]
    private ParticleSystem shineParticles;

    // Use this for initialization
    void Start () {
        anim = GetComponent<Animator>();

        PlayController controller = FindObjectOfType<PlayController>();
        controller.RegisterListener(delegate (bool isPlaying) {
            if(!isPlaying) {
                reset();
            }
        });

        ParticleSystem.MainModule mainModule = shineParticles.main;
        // Shifting each wall's shine speed by up to 0.2 either way keeps walls from shimmering in
        // unison.
        mainModule.simulationSpeed += Random.Range(-0.2f, 0.2f);
    }

    public void destruct() {
        anim.SetBool("destructed", true);
        // Without explosion particles it logs and returns after setting the animator flag, so the
        // shine keeps playing.
        if(!explosionParticles) {
            Debug.LogWarning("particles missing from destructable wall named '" + gameObject.name + "'!");
            return;
        }
        explosionParticles.Play();
        shineParticles.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
    }

    public void reset() {
        anim.SetBool("destructed", false);
        GetComponent<BoxCollider2D>().enabled = true;

        shineParticles.Play();
    }
}

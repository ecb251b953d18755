using System.Collections;
using UnityEngine;

public class Hints : MonoBehaviour
{
    public static Hints    instance;

    [SerializeField]
    GameObject particles;

    int hintNumber = 1;

    private void Awake ()
    {
        instance = this;
    }

    private void Start ()
    {
        // This includes the object's own Transform and the hints' own children, which the loop
        // below skips.
        Transform[] hints = transform.GetComponentsInChildren<Transform>();

        if (hints.Length > 1)
        {
            PauseMenu menu = FindObjectOfType<PauseMenu>();
            GameObject hintButtonContainer = menu.transform.Find("HintButtonContainer").gameObject;
            hintButtonContainer.SetActive(true);

            foreach (Transform current in hints)
            {
                if (current.parent == transform)     // only the hints, not this Transform or their parts
                {
                    current.gameObject.SetActive(false);
                }
            }
        }
    }

    public void showNextHint ()
    {
        // Hints are direct children named "1", "2", and so on. The counter advances only when one
        // is found, so a gap in the numbering stops all later hints.
        Transform nextHint = transform.Find("" + hintNumber);

        if (nextHint != null)
        {
            StartCoroutine(waitForParticlesAndShowHint(nextHint));
            hintNumber++;
        }
        else Debug.Log("hint not found: " + hintNumber);
    }

    private IEnumerator waitForParticlesAndShowHint (Transform nextHint)
    {
        // The hint is shown at once. Without particles it appears at full alpha.
        nextHint.gameObject.SetActive(true);
        // Fade in the hint's sprite while the particles play
        if(particles != null) {
            GameObject particlesGOCopy = Instantiate(particles);
            particlesGOCopy.transform.position = nextHint.transform.position;

            SpriteRenderer nextHintSprite = nextHint.GetComponent<SpriteRenderer>();
            Color color = nextHintSprite.color;
            float originalAlpha = color.a;
            color.a = 0;
            nextHintSprite.color = color;

            ParticleSystem particleSystem = particlesGOCopy.GetComponent<ParticleSystem>();

            while(PauseMenu.isPaused()) yield return null;
            particlesGOCopy.GetComponent<AudioSource>().Play();
			while(particleSystem.isPlaying) {
                // Alpha rises 0.01 per frame, and only after 1.5 s of particle time. From 0 to 1
                // this takes 100 frames; when the particles end, the hint gets its full alpha.
                if (color.a < originalAlpha && particleSystem.time > 1.5f)
                {
                    color.a += 0.01f;
                    nextHintSprite.color = color;
                }
                yield return null;
            }
            color.a = originalAlpha;
            nextHintSprite.color = color;
            Destroy(particlesGOCopy);
        }

    }

    public bool isNextHintAvailable()
    {
        return transform.Find("" + hintNumber) != null;
    }
}

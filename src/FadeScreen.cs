/*
 * Controls a darkening overlay through animator triggers for none, half and full states.
 * raycastTarget is switched so the overlay blocks UI clicks only while it is darkened. The static
 * instance points to the object that ran Start most recently.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class FadeScreen : MonoBehaviour {
	public GameObject overlayHalfFade;
	public GameObject overlayFullFade;

	private Image overlay;
    private Animator anim;

    public static FadeScreen instance;

    void Start() {
		instance = this;
        // Both overlays are activated before GetComponentInChildren, which skips inactive children
        // by default.
        overlayHalfFade.SetActive(true);
        overlayFullFade.SetActive(true);
        overlay = GetComponentInChildren<Image>();
        anim = GetComponent<Animator>();
        fadeIn();
    }

    public void fadeToHalfBlack(bool setImmediately = false)
    {
        overlay.raycastTarget = true;
        // Play jumps straight to the state; SetTrigger lets the animator transition into it.
        if (setImmediately) anim.Play("HalfOverlay");
        else anim.SetTrigger("HalfOverlay");
    }

    public void fadeIn()
    {
        overlay.raycastTarget = false;
        anim.SetTrigger("NoOverlay");
    }

    public void fadeToFullBlack()
    {
        overlay.raycastTarget = true;
        anim.SetTrigger("FullOverlay");
    }
}

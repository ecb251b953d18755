/*
 * Plays a tutorial animation until any key or touch arrives. The child sprites then fade out over
 * about 20 frames, after which this component and the animator turn off. replayInstructions
 * restores the stored alphas and restarts the animation from its start.
 */
using UnityEngine;
using System.Collections.Generic;

public class InstructionsVideo : MonoBehaviour
{
    private float FADE_SPEED = 0.05f;

    private bool touched = false;
    private float alphaValue;
    private Animator animator;
    private SpriteRenderer[] spriteRenderes;
    private Dictionary<string, float> originalAlphas;

    private void Start()
    {
        animator = GetComponent<Animator>();
        originalAlphas = new Dictionary<string, float>();
        spriteRenderes = GetComponentsInChildren<SpriteRenderer>();
        // Alphas are keyed by renderer name, so children with the same name share one stored
        // value.
        foreach (SpriteRenderer renderer in spriteRenderes)
            originalAlphas[renderer.name] = renderer.color.a;
    }

    private void Update()
    {
        if (touched && alphaValue < 1)
        {
            alphaValue += FADE_SPEED;
            foreach (SpriteRenderer renderer in spriteRenderes)
            {
                Color tempColor = renderer.color;
                // Each sprite loses the same amount from its own starting alpha: one starting at
                // 0.5 reaches 0 after 10 frames.
                tempColor.a = originalAlphas[renderer.name] - alphaValue;
                renderer.color = tempColor;
            }
            if (alphaValue > 1)
            {
                // With this component disabled, Update stops polling input until
                // replayInstructions turns it back on.
                enabled = false;
                animator.enabled = false;
            }
        }
        else
        {
            if (gameObject.activeSelf && Input.anyKey)
            {
                touched = true;
                alphaValue = 0;
            }
        }
    }

    public void replayInstructions()
    {
        touched = false;
        enabled = true;

        foreach(SpriteRenderer renderer in spriteRenderes) {
            Color tempColor = renderer.color;
            tempColor.a = originalAlphas[renderer.name];
            renderer.color = tempColor;
        }

        animator.enabled = true;
        // Layer -1 and normalized time 0 restart the Tutorial state from its first frame.
        animator.Play("Tutorial", -1, 0);
    }
}

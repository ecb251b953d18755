/*
 * Sets this object's sprite to the image at the index where the system language appears in
 * language, so both lists must stay in the same order.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelCompleteText : MonoBehaviour {

    [SerializeField] private List<SystemLanguage> language;
    [SerializeField] private List<Sprite> images;
	
	private void Start () {

        var spriteRenderer = GetComponent<SpriteRenderer>();

        try
        {
            // An unlisted language gives index -1, which throws and leaves the sprite unchanged.
            spriteRenderer.sprite = images[language.IndexOf(Application.systemLanguage)];
        }
        catch (System.ArgumentOutOfRangeException)
        {
            // Do nothing
        }

    }
}

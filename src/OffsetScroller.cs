/*
 * Scrolls the main texture horizontally by setting its offset every frame, and restores the saved
 * offset when disabled.
 */
using UnityEngine;

public class OffsetScroller : MonoBehaviour
{
	public float horizontalScrollSpeed;
	private Vector2 savedOffset;
	private Renderer rendererer;

	void Start()
	{
		rendererer = GetComponent<Renderer> ();
		// Changes to sharedMaterial affect every renderer using the material, so the starting
		// offset is kept for OnDisable.
		savedOffset = rendererer.sharedMaterial.GetTextureOffset ("_MainTex");
	}

    void Update()
    {
        // Repeat wraps the value into the range 0 to 1; a speed of 0.25 completes one loop every 4
        // s.
        float x = Mathf.Repeat(Time.time *horizontalScrollSpeed, 1);
        Vector2 offset = new Vector2(x, savedOffset.y);
        rendererer.sharedMaterial.SetTextureOffset("_MainTex", offset);
    }

    void OnDisable()
    {
        rendererer.sharedMaterial.SetTextureOffset("_MainTex", savedOffset);
    }
}

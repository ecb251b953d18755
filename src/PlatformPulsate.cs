/*
 * Flashes the platform sprite, and optionally bumps its scale, when a Ball or TNT touches it,
 * spawning short-lived sparkles at each contact point.
 */
using UnityEngine;

public class PlatformPulsate : MonoBehaviour
{
	private float BOUNCE_MAGNITUDE_LIMITER = 30;
	private float BOUNCE_RETURN_TIME = 5;
	public bool scaleOnBounce;
	private SpriteRenderer spriteRenderer;
	private float sinPos;
	private float scale = 1;
	public GameObject sparklesPrefab;
	private Draggable draggable;

	void Start () 
	{
		spriteRenderer = GetComponent<SpriteRenderer> ();
		draggable = GetComponentInParent<Draggable> ();
	}

	void  FixedUpdate()
	{
		//without this you will have a double reset effect when you drop the platform
		if (draggable.isDragged) 
		{
			// Holds alpha at full while the platform is being dragged.
			sinPos = Mathf.PI/2;
		}

		Color myColor = spriteRenderer.color;
		// Alpha is sin(sinPos): a reset to π/2 gives 1, then it fades as sinPos grows by 0.01 per
		// step, reaching 0 after about 157 steps.
		myColor.a = Mathf.Sin (sinPos);
		sinPos += 0.01f;
		spriteRenderer.color = myColor;

		// The excess scale shrinks by a fifth each step: 1.5, then 1.4, then 1.32.
		scale = (scale > 1) ? scale - (scale-1)/BOUNCE_RETURN_TIME : 1;
		if(scaleOnBounce)
			transform.localScale = new Vector3(scale,scale,0);
	}

	void OnCollisionEnter2D(Collision2D collision)
	{
		if (collision.collider.tag == "Ball" || collision.collider.tag == "TNT")
		{
			// A relative speed of 15 gives a scale of 1.5.
			scale = 1 + (collision.relativeVelocity.magnitude / BOUNCE_MAGNITUDE_LIMITER);
			sinPos = Mathf.PI/2;
			foreach (ContactPoint2D contact in collision.contacts) 
			{
				GameObject sparkles = Instantiate (sparklesPrefab, contact.point, Quaternion.identity);
				sparkles.GetComponent<ParticleSystem> ().Play ();
				Destroy (sparkles , 0.5f);
			}
		}
	}

	/// <summary>
	/// Repeats the hit logic on every physics step while touching, so sparkles keep spawning.
	/// </summary>
	void OnCollisionStay2D(Collision2D collision)
	{
		//to work on platfomrs that move
		OnCollisionEnter2D (collision);
	}
}

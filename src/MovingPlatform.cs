/*
 * Moves the child Rigidbody2D back and forth along the line from its start position to the
 * destination, following a sine wave.
 */
using UnityEngine;

public class MovingPlatform : MonoBehaviour
{
	public Transform destination;
	public float frequency = 0.5f;
	public float phase;
	private Vector3 startingPos;
	private Vector3 targetPos;
	private Rigidbody2D riggidBody;

	void Start () 
	{
		startingPos = transform.position;
		targetPos = destination.position;
		riggidBody = GetComponentInChildren<Rigidbody2D> ();
	}
		
	void FixedUpdate () 
	{
		// percent swings between 0 and 1; frequency 0.5 gives a full cycle every 2 s, and phase
		// shifts the wave in radians.
		float percent = 0.5f * (1 + Mathf.Sin (2 * Mathf.PI * Time.time * frequency + phase));
	
		// Moving percent of the total distance places the body that fraction of the way along the
		// line.
		riggidBody.MovePosition (Vector2.MoveTowards (startingPos , targetPos , percent * Vector2.Distance(startingPos , targetPos)));
	}
}

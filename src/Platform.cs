/*
 * When a Ball hits this platform, flips the ball's gravity direction and reverses its spin.
 */
using UnityEngine;

public class Platform : MonoBehaviour 
{
	void OnCollisionEnter2D(Collision2D coll)
	{
		if (coll.gameObject.tag == "Ball") 
		{
			Rigidbody2D ballRigidbody = coll.gameObject.GetComponent<Rigidbody2D>();
			ballRigidbody.gravityScale = -ballRigidbody.gravityScale;
			ballRigidbody.angularVelocity = -ballRigidbody.angularVelocity;
		}
	}
}

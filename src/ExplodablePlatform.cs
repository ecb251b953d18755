/*
 * Acts as a one-shot blast pad. The first Ball contact hides the sprite and disables the circle
 * collider. Every Ball-tagged collider within radius then gets an impulse of fixed size power,
 * pointing away from the platform's centre. The platform is restored when PlayController reports
 * that play has stopped.
 */
using UnityEngine;

public class ExplodablePlatform : MonoBehaviour {

	private CircleCollider2D explosionColl;
	private SpriteRenderer rend;

	public float power = 15f;
	public float radius = 10f;
	
	// Use this for initialization
	void Start () {
        explosionColl = GetComponent<CircleCollider2D>();
        rend = GetComponent<SpriteRenderer>();

        PlayController controller = FindObjectOfType<PlayController>();
        controller.RegisterListener(delegate (bool isPlaying) {
            if(!isPlaying) {
                reset();
            }
        });
    }
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void reset() {
		explosionColl.enabled = true;
		rend.enabled = true;
	}
	
	void OnCollisionEnter2D(Collision2D coll) {
        if (coll.collider.tag == "Ball") {
			explosionColl.enabled = false;
			rend.enabled = false;
			
            // The pushed balls include the one that struck the platform. The force does not fade
            // with distance.
            Collider2D[] other = Physics2D.OverlapCircleAll(gameObject.transform.position, radius);
            for (int i = 0; i < other.Length; i++) {
                if (other[i].tag == "Ball") {
                    Vector2 away = other[i].transform.position - transform.position;
                    other[i].attachedRigidbody.AddForce(away.normalized * power, ForceMode2D.Impulse);
                }
            }
        }
	}
}

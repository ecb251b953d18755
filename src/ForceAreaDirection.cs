/*
 * Points this AreaEffector2D along the parent's local up direction. On every switch into play
 * mode, it shortens the field so it ends at the first collider on layerMask that lies in that
 * direction.
 */
using UnityEngine;

public class ForceAreaDirection : MonoBehaviour {

	public LayerMask layerMask;
	private Draggable draggable;
	private float forceAreaDirection;
	private Vector3 initialScale;
	private Vector3 initialPosition;

	// Use this for initialization
	void Start () {
		var eulerAngle = transform.parent.transform.eulerAngles;

		var areaEffector = GetComponent<AreaEffector2D>();
		// The value is wrapped once into the 0–360 range: a parent at z 300 gives 390, which
		// becomes 30.
		forceAreaDirection = eulerAngle.z + 90;
		forceAreaDirection = (forceAreaDirection >= 360) ? forceAreaDirection - 360 : forceAreaDirection;
		areaEffector.forceAngle = forceAreaDirection;

		draggable = GetComponentInParent<Draggable>();

		initialScale = this.transform.localScale;
		initialPosition = this.transform.localPosition;

		PlayController pController = FindObjectOfType<PlayController>();
		pController.RegisterListener(delegate (bool isPlaying) {
			if(isPlaying){
				this.adjustForceField();
			}
		});
	}
	
	public void adjustForceField ()
	{
		// The ray starts at the Draggable's position and runs for the field's authored length, its
		// initial y scale.
		RaycastHit2D hit = Physics2D.Raycast(new Vector2(draggable.transform.position.x, draggable.transform.position.y),
											Quaternion.Euler(0f, 0f, this.transform.parent.transform.eulerAngles.z) * Vector2.up,
											this.initialScale.y,
											this.layerMask);

		if(hit)
		{
			// The field is stretched to the hit distance and centred halfway, with a 0.7 offset: a
			// hit at 4 gives y scale 4 and local y 2.7.
			transform.localScale = new Vector2(transform.localScale.x, hit.distance);
			transform.localPosition = new Vector2(transform.localPosition.x, hit.distance/2 + 0.7f);
		}
		else{
			// With no hit, the authored size and position are restored, undoing any shortening
			// from earlier plays.
			this.transform.localScale = initialScale;
			this.transform.localPosition = initialPosition;
		}
	}
}

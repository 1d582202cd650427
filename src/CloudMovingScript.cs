/*
 * Moves a cloud sideways by moveSpeed each physics step and reverses direction when either edge of
 * its collider width comes within one pixel of a screen side.
 */
using UnityEngine;

public class CloudMovingScript : MonoBehaviour {

	public float moveSpeed;
	private float width;

	void Start () {
	
		this.width = this.GetComponent<BoxCollider2D>().bounds.size.x;

	}
	
	void FixedUpdate () {
	
		transform.position = new Vector3 (transform.position.x + this.moveSpeed, transform.position.y);

		var first = Camera.main.WorldToScreenPoint(new Vector3 (transform.position.x - width / 2, transform.position.y));
		var last = Camera.main.WorldToScreenPoint(new Vector3 (transform.position.x + width / 2, transform.position.y));

		if (first.x < 1 || last.x > Camera.main.pixelWidth - 1) {
			this.moveSpeed *= -1;
		}

	}
}

/*
 * Resets a two-piece balcony and breaks it apart when an object named "Character" enters its
 * trigger. Awake records each child's starting local position, so Init must run after it. Init
 * detaches the balcony, puts both halves back as still, kinematic bodies with a matching random
 * sprite pair, and re-enables the trigger. The trigger makes both halves dynamic, pushes them
 * apart and hides them after a delay.
 */
using UnityEngine;
using System.Collections;

public class BrokenBalconyScript : MonoBehaviour {
	public Sprite[] leftSprites;
	public Sprite[] rightSprites;
	private GameObject leftPart, rightPart;
	public Vector2 leftPartDefaultPos;
	public Vector2 rightPartDefaultPos;

	void Awake (){
		leftPartDefaultPos = transform.GetChild (0).localPosition;
		rightPartDefaultPos = transform.GetChild (1).localPosition;
	}

	public void Init() {

		Debug.Log ("INIT");

		transform.parent = null;
		leftPart = transform.GetChild (0).gameObject;
		rightPart = transform.GetChild (1).gameObject;
		leftPart.SetActive (true);
		rightPart.SetActive (true);
		leftPart.transform.localPosition = leftPartDefaultPos;
		leftPart.transform.localEulerAngles = Vector2.zero;
		rightPart.transform.localPosition = rightPartDefaultPos;
		rightPart.transform.localEulerAngles = Vector2.zero;
		leftPart.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		leftPart.GetComponent<Rigidbody2D>().angularVelocity = 0;
		leftPart.GetComponent<Rigidbody2D> ().isKinematic = true;
		rightPart.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		rightPart.GetComponent<Rigidbody2D>().angularVelocity = 0;
		rightPart.GetComponent<Rigidbody2D> ().isKinematic = true;
		// One index picks both sprites, so rightSprites needs at least as many entries as
		// leftSprites.
		int spriteIndex = Random.Range (0, leftSprites.Length);
		leftPart.GetComponent<SpriteRenderer>().sprite = leftSprites[spriteIndex];
		rightPart.GetComponent<SpriteRenderer>().sprite = rightSprites[spriteIndex];
		GetComponent<BoxCollider2D> ().enabled = true;
	
	}

	void OnTriggerEnter2D(Collider2D col) {

		if (col.gameObject.name == "Character") {
						leftPart.GetComponent<Rigidbody2D> ().isKinematic = false;
						leftPart.GetComponent<Rigidbody2D> ().AddForceAtPosition (new Vector2 (-Random.Range (8, 15), Random.Range (8, 12)), new Vector2 (leftPart.GetComponent<SpriteRenderer> ().sprite.border.x, 0));
						rightPart.GetComponent<Rigidbody2D> ().isKinematic = false;
						rightPart.GetComponent<Rigidbody2D> ().AddForceAtPosition (new Vector2 (Random.Range (8, 15), Random.Range (8, 12)), new Vector2 ());
				// Turning the collider off stops later contacts from breaking it again until Init
				// re-enables it.
				GetComponent<BoxCollider2D>().enabled = false;
				StartCoroutine(RemoveParts());
				
		}

	}

	IEnumerator RemoveParts(){
		
		// Waiting 2 × timeScale of scaled time is about 2 real seconds, e.g. 1 scaled second at
		// timeScale 0.5.
		yield return new WaitForSeconds(2 * Time.timeScale);
		
		leftPart.SetActive (false);
		rightPart.SetActive (false);
		
	}
}

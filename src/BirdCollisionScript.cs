/*
 * Forwards a trigger hit to the object named exactly "Character" by calling its HitBird.
 */
using UnityEngine;

public class BirdCollisionScript : MonoBehaviour {

	private void OnTriggerEnter2D(Collider2D collision )
	{
		if (collision.gameObject.name == "Character")
		{
			collision.gameObject.GetComponent<CharacterScript>().HitBird();
		}
	}
}

/*
 * Gives the character a key on contact, then recycles the pickup and plays the key sound on it.
 */
using UnityEngine;

public class KeyPowerUpScript : MonoBehaviour
{

	void OnTriggerEnter2D(Collider2D collision)
	{
		if (collision.gameObject.name == "Character")
		{
			collision.gameObject.GetComponent<CharacterScript>().GetKey();
			gameObject.Recycle();
			AudioManager.instance.PlaySound(SoundType.Key, gameObject, false);
			
		}
	}
}

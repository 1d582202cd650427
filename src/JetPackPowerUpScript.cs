/*
 * A jet pack pickup of the set type, recycled only when TryToGetJetPackPowerUps returns true.
 */
using UnityEngine;

public class JetPackPowerUpScript : MonoBehaviour
{
	public JetPackType type;

	void OnTriggerEnter2D(Collider2D collision)
	{
		if (collision.gameObject.name == "Character")
		{
			if (collision.gameObject.GetComponent<CharacterPowerUpsScript>().TryToGetJetPackPowerUps(type))
			{
				gameObject.Recycle();
			}
		}
	}
}

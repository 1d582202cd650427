/*
 * A drone pickup of the set type, recycled only when TryToGetDronePowerUps returns true.
 */
using UnityEngine;

public class DronePowerUpScript : MonoBehaviour
{
	public DroneType type;

	void OnTriggerEnter2D(Collider2D collision)
	{
		if (collision.gameObject.name == "Character")
		{
			if (collision.gameObject.GetComponent<CharacterPowerUpsScript>().TryToGetDronePowerUps(type))
			{
				gameObject.Recycle();
			}
		}
	}
}

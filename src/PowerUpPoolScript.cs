/*
 * Detaches the pickup from any parent both when it is enabled and before it is recycled.
 */
using UnityEngine;

public class PowerUpPoolScript : MonoBehaviour
{
	public float yOffset;

	void OnEnable()
	{
		transform.parent = null;
	}

	public void PowerUpRecycle()
	{
		transform.parent = null;
		gameObject.Recycle();
	}
}

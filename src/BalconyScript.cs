/*
 * Balcony platform. Init gives it a random sprite. When the object named Character collides with
 * it, a living character jumps and its timer is updated, while a dead one breaks its legs.
 */
using UnityEngine;

public class BalconyScript : MonoBehaviour {
    public Sprite[] balconySprites;
    private FirstBalconiesScript balconies;
    public int jumpForce = 8;

	// Use this when create new balcony
	public void Init() {
        transform.parent = null;
        // Random.Range with ints excludes the upper bound, so any sprite index from 0 to Length-1
        // can be chosen.
        gameObject.GetComponent<SpriteRenderer>().sprite = balconySprites[Random.Range(0, balconySprites.Length)];
	}

    void Awake()
    {
        // Stays null when the object has no FirstBalconiesScript; the collision code checks for
        // that.
        balconies = GetComponent<FirstBalconiesScript>();
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.name == "Character")
        {
            CharacterScript ch = col.gameObject.GetComponent<CharacterScript>();
            if (ch.isAlive)
            {
                // The optional FirstBalconiesScript is notified before the character jumps.
                if (balconies != null)
                {
                    balconies.OnJump();
                }
                ch.Jump(jumpForce);
                ch.UpdateTimerIfNeed(gameObject);
            }
            else
            {
                ch.BrokeLegs();
            }
        }
    }
}

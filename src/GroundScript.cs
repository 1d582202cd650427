/*
 * Bounces a living character with jumpForce if its last jump came from floor 1 or lower; a dead
 * character, or one that jumped from higher, gets broken legs.
 */
using UnityEngine;

public class GroundScript : MonoBehaviour {   
    public int jumpForce = 8;

    private void OnCollisionEnter2D(Collision2D col) {
        if (col.gameObject.name == "Character") {
            var character = col.gameObject.GetComponent<CharacterScript>();

            if (character.isAlive) {
                if (character.lastJumpFloorIndex > 1) {
                    character.BrokeLegs();
                } else {
                    character.Jump(this.jumpForce);
                }
            } else {
                character.BrokeLegs();
            }
        }
    }	
}

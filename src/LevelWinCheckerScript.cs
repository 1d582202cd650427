/*
 * Tells a colliding object named Character that it has reached the top.
 */
using UnityEngine;

public class LevelWinCheckerScript : MonoBehaviour {   
    private void OnCollisionEnter2D(Collision2D col) {
        if (col.gameObject.name == "Character") {
            col.gameObject.GetComponent<CharacterScript>().ReachTop();
        }
    }
}

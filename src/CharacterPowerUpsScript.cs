/*
 * Gives the character a flight power-up, either a jet pack or a drone, that lasts a set number of
 * floors. Either Try method succeeds only when no power-up is active. It starts the animation,
 * moves the object to layer 19, turns gravity off, sets an upward speed and starts a looping
 * sound. Update compares the character's floor with the stored end floor and calls StopPowerUping,
 * which sets layer 20, restores gravity and stops the sound.
 */
using UnityEngine;

public class CharacterPowerUpsScript : MonoBehaviour {
	
	public float jetPackVelocity;	
	public int jetPackFloors;
	public float droneVelocity;
	public int droneFloors;

	private CharacterScript character;
	private Animator anim;

	public bool hasPowerUp;
	/// <summary>
	/// −1 means no power-up is running, and Update skips its check.
	/// </summary>
	private int finishPowerUpFloorIndex = -1;

	void Start () {

		this.character = this.GetComponent<CharacterScript> ();
		this.anim = this.GetComponent<Animator> ();

	}
	
	// Update is called once per frame
	void Update () {
	
		if (this.finishPowerUpFloorIndex != -1 && this.character.currentFloor >= this.finishPowerUpFloorIndex) {
			this.StopPowerUping();
		}

	}

	public void StopPowerUping(){

		this.anim.SetBool("isPowerUpActive", false);
		this.gameObject.GetComponent<Rigidbody2D> ().gravityScale = 1;
		this.finishPowerUpFloorIndex = -1;
		this.gameObject.layer = 20;
		this.hasPowerUp = false;
		AudioManager.instance.StopSound (this.gameObject);

	}

	public bool TryToGetJetPackPowerUps(JetPackType type){
		if (!this.hasPowerUp) {
			this.anim.SetBool("isPowerUpActive", true);
			this.anim.Play("JetPackAnimation");
			this.hasPowerUp = true;
			this.gameObject.layer = 19;
			// The power-up ends at the current floor plus jetPackFloors, e.g. floor 12 with 5 ends
			// once floor 17 is reached.
			this.finishPowerUpFloorIndex = this.character.currentFloor + this.jetPackFloors;
			this.SetTempVelocity(this.jetPackVelocity);
			AudioManager.instance.PlaySound(type == JetPackType.Common ? SoundType.JetPackSound : SoundType.ElectroJetPackSound, this.gameObject, true);
			return true;
		}
		return false;
	}
	public bool TryToGetDronePowerUps(DroneType type){
		if (!this.hasPowerUp) {
			this.anim.SetBool("isPowerUpActive", true);
			this.anim.Play("DroneAnimation");
			this.hasPowerUp = true;
			this.gameObject.layer = 19;
			this.finishPowerUpFloorIndex = this.character.currentFloor + this.droneFloors;
			this.SetTempVelocity(this.droneVelocity);
			AudioManager.instance.PlaySound(type == DroneType.Common ? SoundType.DroneSound : SoundType.SuperDroneSound, this.gameObject, true);
			return true;
		}
		return false;
	}
	private void SetTempVelocity(float velocity){
	
		this.gameObject.GetComponent<Rigidbody2D>().gravityScale = 0;
		// Only the vertical speed is replaced and the horizontal speed is kept; with gravity at
		// zero, gravity does not slow it.
		this.gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(this.gameObject.GetComponent<Rigidbody2D>().velocity.x, velocity);
	
	}
}

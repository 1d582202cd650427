using UnityEngine;
using System.Collections;

/// <summary>
/// The climber: bounces off the ground and balconies, steered by the phone's tilt, and reports the
/// end of a run to the game manager once.
/// </summary>
public class CharacterScript : MonoBehaviour {

	public bool isAlive;
	public int currentFloor;
	public int lastJumpFloorIndex;
	public float tiltSpeed = 10f;

	[SerializeField]
	private GameManagerScript gameManager;

	private int keyCount;
	private bool isRunOver;
	private Rigidbody2D body;
	private Animator anim;
	private CharacterPowerUpsScript powerUps;
	private FloorFactory floorFactory;

	// Components are taken here: GameManagerScript.Start calls Init before this object's Start.
	void Awake () {
		this.body = this.GetComponent<Rigidbody2D> ();
		this.anim = this.GetComponent<Animator> ();
		this.powerUps = this.GetComponent<CharacterPowerUpsScript> ();
	}

	public void Init () {
		this.floorFactory = GameObject.FindGameObjectWithTag ("LevelFactory").GetComponent<FloorFactory> ();
		this.isAlive = true;
		this.isRunOver = false;
		this.keyCount = 0;
		this.currentFloor = 0;
		this.lastJumpFloorIndex = 0;
		this.body.isKinematic = false;
		this.body.velocity = Vector2.zero;
		this.powerUps.StopPowerUping ();
		this.anim.Play ("Idle");
	}

	public void SetStartPosition (float y) {
		this.transform.position = new Vector3 (0, y);
	}

	void Update () {
		this.currentFloor = this.GetFloorIndex (this.transform.position.y);
		if (!this.isAlive)
			return;

		// The game is held upright: the sideways tilt is the only steering.
		this.body.velocity = new Vector2 (Input.acceleration.x * this.tiltSpeed, this.body.velocity.y);

		if (this.transform.position.y < Camera.main.transform.position.y - Camera.main.orthographicSize) {
			this.isAlive = false;
			Camera.main.GetComponent<CameraScript> ().OnPlayerDead ();
		}
	}

	// Floor 0 is the first floor above the ground floor; the ground counts as floor 0 too.
	private int GetFloorIndex (float y) {
		float floorHeight = this.floorFactory.GetFloorHeight ();
		float floorBottom = this.floorFactory.GetBottomFloorOffset () - floorHeight / 2;
		return Mathf.Max (0, Mathf.FloorToInt ((y - floorBottom) / floorHeight));
	}

	public void Jump (float force) {
		this.body.velocity = new Vector2 (this.body.velocity.x, force);
		this.anim.Play ("JumpAnimation");
	}

	public void UpdateTimerIfNeed (GameObject balcony) {
		this.lastJumpFloorIndex = this.GetFloorIndex (balcony.transform.position.y);
	}

	public void HitBird () {
		this.isAlive = false;
		this.powerUps.StopPowerUping ();
		if (this.body.velocity.y > 0)
			this.body.velocity = new Vector2 (this.body.velocity.x, 0);
		this.anim.Play ("HitBirdAnimation");
		Camera.main.GetComponent<CameraScript> ().OnPlayerDead ();
	}

	public void BrokeLegs () {
		this.isAlive = false;
		this.body.velocity = Vector2.zero;
		this.anim.Play ("BrokeLegsAnimation");
		this.Die ();
	}

	public void OnCloudHit (float koef, float seconds, bool isSand, bool isFreeze) {
		this.StartSlowMo (koef, seconds);
		this.anim.Play (isSand ? "SandAnimation" : isFreeze ? "FreezeAnimation" : "ElectrocutedAnimation");
	}

	public void StartSlowMo (float koef, float seconds) {
		this.StartCoroutine (this.SlowMo (koef, seconds));
	}

	private IEnumerator SlowMo (float koef, float seconds) {
		Time.timeScale = koef;
		// WaitForSeconds counts scaled time.
		yield return new WaitForSeconds (seconds * koef);
		// A pause that came meanwhile keeps its own time scale.
		if (Time.timeScale == koef)
			Time.timeScale = 1;
	}

	public void OnPeopleHit (float force) {
		this.body.velocity = new Vector2 (this.body.velocity.x, force);
	}

	public void GetKey () {
		this.keyCount++;
		this.gameManager.OnKeyGet ();
	}

	public int GetKeyCount () {
		return this.keyCount;
	}

	public void ReachTop () {
		if (this.isRunOver)
			return;
		this.isRunOver = true;
		this.isAlive = false;
		this.body.velocity = Vector2.zero;
		this.body.isKinematic = true;
		this.gameManager.OnReachTop (this.keyCount);
	}

	public void Die () {
		if (this.isRunOver)
			return;
		this.isRunOver = true;
		this.isAlive = false;
		this.gameManager.OnFall (this.keyCount);
	}
}

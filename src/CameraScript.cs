/*
 * Drives an orthographic camera that rises with the player and plays a falling sequence on death.
 * InitGame must run first: it fits the view width to one floor, places the camera and the player's
 * start at the first floor, and places the clouds. LateUpdate then follows the player upward or,
 * after OnPlayerDead, waits for the player to drop low on screen. It then starts coroutines that
 * pull the camera toward a target below and call Die once the player is offscreen.
 */
using UnityEngine;
using System.Collections;

public class CameraScript : MonoBehaviour {

    public float dampTime = 0.15f;
    public Transform playerTransform;
    public SpriteRenderer cloudSprite;
    public int cloudBottomFloorIndex = 10;
    public FloorFactory floorFactory;

    private Vector3 velocity = Vector3.zero;

    private bool isDeadAnimation;
    private bool isPlayerDead;
    private Vector3 targetDead;
    private Vector2 cloudsTargetFloorPosition;
    private float startCameraY;

    void Start () {
        SpriteRenderer backgroundSprite = this.transform.GetChild (0).GetComponent<SpriteRenderer> ();
		backgroundSprite.sprite = PrefabsLoader.GetSprite ("background");


    }

    private void SetUpCloudSprite () {
        var screenWidth = Camera.main.pixelWidth;
        var screenHeight = Camera.main.pixelHeight;

		cloudSprite.sprite = PrefabsLoader.GetSprite ("clouds");

		var cloudSpriteSize = this.cloudSprite.sprite.bounds.size;
        // The larger of the two axis ratios is used so one factor covers both axes; the negative
        // values flip the sprite on both axes.
        var xScale = screenWidth / (cloudSpriteSize.x - screenWidth);
        var yScale = screenHeight / (cloudSpriteSize.y - screenHeight);
        var scale = xScale > yScale ? xScale : yScale;

        this.cloudSprite.transform.localScale = new Vector3(-scale, -scale, 1);
    }

    public void InitGame () {
		float floorWidth = this.floorFactory.GetFloorObjectSize().x;
		float floorHeight = this.floorFactory.GetFloorObjectSize().y;
		float startFloorY = this.floorFactory.GetFloorObjectPosition().y;
		float bottomFloorOffset = this.floorFactory.GetBottomFloorOffset();

        // This half-height makes the visible width equal one floor, e.g. width 6 on a 1080×1920
        // screen gives 6 × 1920 / 1080 × 0.5 ≈ 5.33.
        Camera.main.orthographicSize = floorWidth * Screen.height / Screen.width * 0.5f;
        Vector3 pos = transform.position;
		// Puts the bottom edge of the view at the bottom of the first floor.
		pos.y = startFloorY - floorHeight / 2 + Camera.main.orthographicSize;
        transform.position = pos;

		this.playerTransform.gameObject.GetComponent<CharacterScript>().SetStartPosition(startFloorY - floorHeight / 2);

        // setup clouds
        this.SetUpCloudSprite();
		// The cloud sprite's bottom edge lands at floorHeight × (cloudBottomFloorIndex − 1) +
		// bottomFloorOffset − floorHeight / 2, e.g. 17 with index 10, height 2 and offset 0.
		this.cloudSprite.transform.position = new Vector3(0, floorHeight * (cloudBottomFloorIndex - 1) + bottomFloorOffset + this.cloudSprite.bounds.size.y / 2 - floorHeight / 2);
        // set flags
        this.startCameraY = transform.position.y;
        this.isDeadAnimation = false;
        this.isPlayerDead = false;
    }

    void LateUpdate () {

        if (this.isPlayerDead) {
            if (!this.isDeadAnimation) {
                // The falling sequence begins once the player's screen y drops below a quarter of
                // orthographicSize.
                if (Camera.main.WorldToScreenPoint(this.playerTransform.position).y < Camera.main.orthographicSize * 0.25f)
                    this.isDeadAnimation = true;
            }
            else {
                // A new coroutine starts every frame while the flag is set, and each nudges the
                // camera once toward targetDead, so together they make the glide.
                StartCoroutine(this.DieWithDelay());
            }
        }
        else {
            // Following only while the player is above the camera centre means the camera never
            // moves down during play.
            if (this.playerTransform.position.y > this.transform.position.y)
                SmoothFollow();
        }
    }
    private void SmoothFollow () {
        Camera camera = Camera.main;
        if (playerTransform) {
            var point = camera.WorldToViewportPoint(playerTransform.position);
            // Offset from the view centre to the player; zeroing x afterwards keeps the camera
            // moving only vertically.
            var delta = playerTransform.position - camera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, point.z));
            var destination = this.transform.position + delta;
            destination.x = 0;
            transform.position = Vector3.SmoothDamp(transform.position, destination, ref velocity, dampTime);
        }
        // Once the camera centre passes the clouds, they are carried up with it so they stay level
        // with the view centre.
        if (this.cloudSprite.transform.position.y < this.transform.position.y) {

            this.cloudSprite.transform.position = new Vector3(this.cloudSprite.transform.position.x, this.transform.position.y);
        }

    }

    private IEnumerator DieWithDelay () {
        this.transform.position = Vector3.Lerp(this.transform.position, this.targetDead, 15 * Time.deltaTime);
        // Waiting 0.5 × timeScale of scaled time is half a real second.
        yield return new WaitForSeconds(0.5f * Time.timeScale);

        // The player is only killed once they have dropped below the bottom of the screen, by the
        // first of these coroutines to get there; the death is then over for the camera.
        if (this.isDeadAnimation && Camera.main.WorldToScreenPoint(this.playerTransform.position).y < 0) {
            this.isDeadAnimation = false;
            this.isPlayerDead = false;
            this.playerTransform.GetComponent<CharacterScript>().Die();
        }

    }

    public void OnPlayerDead () {
        if (!this.isPlayerDead) {
            this.isPlayerDead = true;
            // The target is one view height below, but no lower than the start height, e.g. y 30
            // and size 5 give 20, while y 12 gives 2, which is raised to startCameraY.
            var height = this.transform.position.y - Camera.main.orthographicSize * 2;
            height = height < this.startCameraY ? this.startCameraY : height;
            this.targetDead = new Vector3(this.transform.position.x, height, this.transform.position.z);
        }
    }
}

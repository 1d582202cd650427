/*
 * Moves the object sideways by moveSpeed every physics step, and turns it around once it goes more
 * than SCREEN_OFFSET pixels past either screen edge.
 */
using UnityEngine;

public class MovingItemScript : MonoBehaviour {
    public float moveSpeed;

    internal static readonly float SCREEN_OFFSET = 100f; 

    private float width;
    private SpriteRenderer spriteRenderer;

    private bool facingLeft = true;

    private void Start() {
        spriteRenderer = GetComponent<SpriteRenderer>();

        width = spriteRenderer != null ? spriteRenderer.bounds.size.x : 1.0f;
    }

    private void FixedUpdate() {
        transform.position = new Vector3(transform.position.x + moveSpeed, transform.position.y);

        var screenLeftPoint = Camera.main.WorldToScreenPoint(new Vector3(transform.position.x - width / 2, transform.position.y));
        var screenRightPoint = Camera.main.WorldToScreenPoint(new Vector3(transform.position.x + width / 2, transform.position.y));

        // On a 1080-pixel screen the item turns when its right edge passes screen x 1179 or its
        // left edge drops below -99. Width falls back to 1 when there is no sprite.
        if (screenLeftPoint.x + SCREEN_OFFSET < 1 || screenRightPoint.x - SCREEN_OFFSET > Camera.main.pixelWidth - 1) {
            moveSpeed *= -1;
            Flip();
        }
    }

    private void Flip() {
        facingLeft = !facingLeft;
        var theScale = transform.localScale;
        theScale.x *= -1;
        transform.localScale = theScale;
    }
}

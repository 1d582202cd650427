using UnityEngine;

/// <summary>
/// Pooled window: hands back the balcony and the addon it carries before it is recycled itself.
/// </summary>
public class WindowPoolScript : MonoBehaviour {
    public void WindowRecycle() {
        for (int i = transform.childCount - 1; i >= 0; i--) {
            var child = transform.GetChild(i);
            var balcony = child.GetComponent<BalconyPoolScript>();
            if (balcony != null) {
                balcony.BalconyRecycle();
            }
            var powerUp = child.GetComponent<PowerUpPoolScript>();
            if (powerUp != null) {
                powerUp.PowerUpRecycle();
            }
        }
        gameObject.Recycle();
    }
}

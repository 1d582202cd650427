/*
 * Detaches a pooled balcony from its parent when enabled, and again before returning it to the
 * pool.
 */
using UnityEngine;

public class BalconyPoolScript : MonoBehaviour {
    void OnEnable()
    {
        transform.parent = null;
    }

    public void BalconyRecycle()
    {
        transform.parent = null;
        gameObject.Recycle();
    }
}

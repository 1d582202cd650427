/*
 * Returns a floor to its pool and sets its look on spawn. FloorRecycle removes the label, windows
 * and bridge but keeps the divider, and Init picks the floor and divider sprites by index.
 */
using UnityEngine;

public class FloorPoolScript : MonoBehaviour {
    public Sprite[] floorSprites;
    public Sprite[] deviderSprites;

    public float roofOffset;

    public void FloorRecycle() {
        // Objects tagged RoofFloor are destroyed rather than pooled.
        if (gameObject.tag == "RoofFloor") {
            Destroy(gameObject);
            return;
        }

        var floorIndexText = transform.FindChild("FloorIndex");
        if (floorIndexText != null) {
            floorIndexText.transform.parent = null;
            Destroy(floorIndexText.gameObject);
        }
        for (int i = transform.childCount - 1; i >= 0; i--) {
            var window = transform.GetChild(i).GetComponent<WindowPoolScript>();
            if (window != null) {
                window.WindowRecycle();
            }
        }
        var bridge = transform.FindChild("Bridge8(Clone)");
        if (bridge != null) {
            Destroy(bridge.gameObject);
        }

        // Found before DetachChildren and reparented after it, so the divider is the only child
        // that stays with the pooled floor.
        var devider = transform.FindChild("devider");
                
        transform.DetachChildren();

        if (devider != null) {
            devider.transform.parent = transform;
        }

        gameObject.Recycle();
    }

    public void OnEnable() {
        
    }

    public void Init(int currentSpriteIndex, bool shouldAddFloorDevider) {        
        GetComponent<SpriteRenderer>().sprite = floorSprites[currentSpriteIndex];
        var devider = transform.FindChild("devider");

        // Expects currentSpriteIndex to be valid in floorSprites, and also in deviderSprites when
        // that array is not empty. Otherwise the divider sprite is cleared.
        if (devider != null) {
            if (shouldAddFloorDevider && deviderSprites.Length > 0) {
                devider.GetComponent<SpriteRenderer>().sprite = deviderSprites[currentSpriteIndex];
            } else {
                devider.GetComponent<SpriteRenderer>().sprite = null;
            }
        }
    }
}

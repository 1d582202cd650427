/*
 * Marks the sibling Image dirty every frame, forcing a full UI rebuild.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageSetAllDirty : MonoBehaviour {
	Image image;
    void Start() {
        image = GetComponent<Image>();
    }

    void Update() {
        image.SetAllDirty();
    }
}

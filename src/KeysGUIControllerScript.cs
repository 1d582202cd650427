/*
 * Shows up to three collected keys as filled or empty images on the first three children.
 */
using UnityEngine;
using UnityEngine.UI;

public class KeysGUIControllerScript : MonoBehaviour {
    public Sprite keyEmpty;
    public Sprite keyFilled;

    private Image[] keys;

    #region Unity methods
    
    private void Awake() {
        keys = new Image[3];

        for (var i = 0; i < 3; i++) {
            keys[i] = transform.GetChild(i).GetComponent<Image>();
            keys[i].sprite = keyEmpty;
        }
    }

    public void Init() {
        for (var i = 0; i < 3; i++) {            
            keys[i].sprite = keyEmpty;
        }
    }

    /// <summary>
    /// For example, 2 gives filled, filled, empty; counts above 3 fill all three.
    /// </summary>
    public void OnGetKey(int keyGotCount) {
        for (var i = 0; i < 3; i++) {
            keys[i].sprite = i < keyGotCount ? keyFilled : keyEmpty;
        }
    }
    #endregion
}

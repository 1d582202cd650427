using UnityEngine;

/// <summary>
/// The tutorial panel GameManagerScript shows, paused, on a first game.
/// </summary>
public class TutorialTableScript : MonoBehaviour {
    public GameManagerScript gameManager;

    public void _OnClose() {
        PlayerPrefs.SetInt("didTutorialShown", 1);
        PlayerPrefs.Save();
        gameObject.SetActive(false);
        gameManager.UnpauseGameLogic();
    }
}

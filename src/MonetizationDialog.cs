using System;
using UnityEngine;

/// <summary>
/// The lives dialog: watch a video for lives, or close it.
/// </summary>
public class MonetizationDialog : MonoBehaviour {
    public static Action OnDialogClose = () => { };

    private void Awake() {
        // Starts the ads manager, so a video is cached before the first press.
        AdsManager.instance.Init();
    }

    public void Show() {
        gameObject.SetActive(true);
    }

    public void Hide() {
        gameObject.SetActive(false);
        OnDialogClose();
    }

    public void _OnWatchVideo() {
        AdsManager.instance.ShowVideo();
    }

    public void _OnClose() {
        Hide();
    }
}

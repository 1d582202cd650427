/*
 * Tracks whether this bird is on screen. It registers with BirdsAudioManager, which counts the
 * visible birds each frame.
 */
using UnityEngine;

public class PlayBirdsSound : MonoBehaviour
{
    public bool isVisible;

    void Start()
    {
        BirdsAudioManager.instance.birds.Add(this);
    }

    void OnBecameInvisible()
    {
        isVisible = false;
    }

    void OnBecameVisible()
    {
        isVisible = true;
    }

}

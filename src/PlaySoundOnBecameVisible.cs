/*
 * Loops the chosen sound on this object while it is visible to a camera, and stops it when it is
 * not.
 */
using UnityEngine;

public class PlaySoundOnBecameVisible : MonoBehaviour
{
    public SoundType sound;

    private void OnBecameInvisible()
    {
        AudioManager.instance.StopSound(this.gameObject);
    }

    private void OnBecameVisible()
    {
        AudioManager.instance.PlaySound(sound, this.gameObject,true);
    }
}

/*
 * Plays the button sound through AudioManager whenever a pointer click reaches this UI object.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class PlaySoundOnClick : MonoBehaviour, IPointerClickHandler
{
    #region IPointerClickHandler implementation

    public void OnPointerClick(PointerEventData eventData)
    {
        Debug.Log("click");
        // The sound plays on AudioManager's own object, so all clicks share one source and each
        // click restarts it.
        AudioManager.instance.PlaySound(SoundType.Button);
    }

    #endregion
}

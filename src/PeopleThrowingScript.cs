/*
 * Each time it is enabled, a balcony figure picks one of six animation variants and idles. When an
 * object named "Character" that is alive enters its trigger, it plays the matching push animation,
 * slows the character, knocks it down and plays a sound. isPushing blocks further pushes until one
 * second after any trigger exit.
 */
using UnityEngine;
using System.Collections;

public class PeopleThrowingScript : MonoBehaviour {

    private Animator animator;
    private bool isPushing;
    private int currentPeopleIndex = -1;
    public float slowMoKoef = 0.5f;
    public float slowMoTime = 5f;
    public float fallDownForce = 7f;
    public SoundType PushSoundType = SoundType.PeoplePush;

    void Awake()
    {
        animator = GetComponent<Animator>();
    }

    void OnEnable()
    {
        transform.parent = null;
        // The integer Random.Range excludes its maximum, so the index is 0 to 5; one index picks
        // both the idle clip and the push clip.
        currentPeopleIndex = Random.Range(0, 6);
        animator.Play("IdlePeople" + currentPeopleIndex);
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.name == "Character")
        {
            PushCharacterFromBalcony(collision.gameObject.GetComponent<CharacterScript>());
        }
    }

    void OnTriggerExit2D()
    {
        StartCoroutine(EndWithDelay());
    }

    IEnumerator EndWithDelay()
    {
        // At timeScale 0.5 this waits 0.5 scaled seconds, which is about one real second.
        yield return new WaitForSeconds(1 * Time.timeScale);
        isPushing = false;
        animator.Play("IdlePeople" + currentPeopleIndex);
    }

    void PushCharacterFromBalcony(CharacterScript character)
    {
        if (isPushing)
            return;
        if (character.isAlive)
        {
            character.GetComponent<CharacterPowerUpsScript>().StopPowerUping();
            animator.Play("PeoplePushAnimation" + currentPeopleIndex);
            character.StartSlowMo(slowMoKoef, slowMoTime);
            character.OnPeopleHit(-fallDownForce);
            isPushing = true;
            AudioManager.instance.PlaySound(PushSoundType, gameObject, false);
        }
    }
}

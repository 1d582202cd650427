/*
 * When the character enters the cloud's trigger, calls OnCloudHit with the configured slowdown
 * factor and duration and two level-dependent flags, and plays a matching sound on a child audio
 * object.
 */
using UnityEngine;

public class CloudCollisionScript : MonoBehaviour {

	public float slowMoKoef;
	public float slowMoSeconds;
	public GameObject collisionAudioSource;

	/// <summary>
	/// Replaces any object assigned in the inspector with a new child, so every sound is played on
	/// an object parented to this cloud.
	/// </summary>
	void Start(){
		collisionAudioSource = new GameObject("collisionAudioSource");
		collisionAudioSource.transform.parent = gameObject.transform;
	}
	
	private void OnTriggerEnter2D(Collider2D collision )
	{
		if (collision.gameObject.name == "Character")
		{
			// Levels 5 and 10 set the third flag and level 6 the fourth; any other level, e.g. 7,
			// passes both as false.
			if(GameProgressManager.instance.GetCurrentLevel()==5 || GameProgressManager.instance.GetCurrentLevel() == 10){
				
				collision.gameObject.GetComponent<CharacterScript>().OnCloudHit(slowMoKoef, slowMoSeconds, true, false);
				
				AudioManager.instance.PlaySound(SoundType.Sand, collisionAudioSource, false);
				
			}else if(GameProgressManager.instance.GetCurrentLevel() == 6){
				
				AudioManager.instance.PlaySound(SoundType.Freez, collisionAudioSource, false);
				collision.gameObject.GetComponent<CharacterScript>().OnCloudHit(slowMoKoef, slowMoSeconds, false, true);
				
			}else{
				
				collision.gameObject.GetComponent<CharacterScript>().OnCloudHit(slowMoKoef, slowMoSeconds, false, false);
				AudioManager.instance.PlaySound(SoundType.Electrocuted, collisionAudioSource, false);
			}
		}
	}
}

/*
 * Each time the object is enabled, hides every listed bird and shows only the one at the shared
 * random colour id minus one, clamped to index 0–2.
 */
using UnityEngine;
using System.Collections.Generic;

public class BirdsItem : MonoBehaviour
{
	public List<GameObject> birds = new List<GameObject>();

	private void OnEnable(){
		this.SetRandomColor();
	}
	void SetRandomColor (){

		foreach(GameObject item in this.birds)
			item.SetActive (false);

		int colorId = BirdsColorLogic.instance.RandomColorId;
		GameObject bird = this.birds[Mathf.Clamp( colorId - 1, 0, 2)];

		if(bird != null)
			bird.SetActive (true);

	}


}

/*
 * Loads six pickup and obstacle prefabs from the PowerUps resource folder, creates a pool for each
 * in Start, and spawns one from its pool for the requested WindowFactory addon type. GetPowerUp
 * depends on Start having run first, because until then the prefab fields are null.
 */
using UnityEngine;

public class PowerUpFactory : MonoBehaviour
{
	GameObject jetPackPrefab;
	GameObject dronePrefab;
	GameObject keyPrefab;
	GameObject birdsPrefab;
	GameObject peoplePrefab;
	GameObject cloudPrefab;

	void ConfigPrefabs()
	{
		// Each resource path is this prefix plus a fixed name, e.g. "PowerUps/Cloud".
		string pathBase = "PowerUps/";
		jetPackPrefab = PrefabsLoader.GetPrefab(pathBase + "JetPack") as GameObject;
		dronePrefab = PrefabsLoader.GetPrefab(pathBase + "Drone") as GameObject;
		keyPrefab = PrefabsLoader.GetPrefab(pathBase + "Key") as GameObject;
		birdsPrefab = PrefabsLoader.GetPrefab(pathBase + "Birds") as GameObject;
		peoplePrefab = PrefabsLoader.GetPrefab(pathBase + "People") as GameObject;
		cloudPrefab = PrefabsLoader.GetPrefab(pathBase + "Cloud") as GameObject;
	}

	void Start()
	{
		ConfigPrefabs();
		jetPackPrefab.CreatePool();
		dronePrefab.CreatePool();
		keyPrefab.CreatePool();
		birdsPrefab.CreatePool();
		peoplePrefab.CreatePool();
		cloudPrefab.CreatePool();
	}

	public GameObject GetPowerUp(WindowFactory.AddonType type)
	{
		switch(type)
		{
		case WindowFactory.AddonType.JET_PACK:
			return jetPackPrefab.Spawn();
		case WindowFactory.AddonType.DRONE:
			return dronePrefab.Spawn();
		case WindowFactory.AddonType.KEY:
			return keyPrefab.Spawn();
		case WindowFactory.AddonType.FLOCK:
			return birdsPrefab.Spawn();
		case WindowFactory.AddonType.PEOPLE:
			return peoplePrefab.Spawn();
		case WindowFactory.AddonType.CLOUD:
			return cloudPrefab.Spawn();
		// An unmapped addon type only logs a message and then returns null, so callers must handle
		// a null result.
		default:
			Debug.Log("there is no " + type + " powerup");
			break;
		}
		
		return null;
	}

}

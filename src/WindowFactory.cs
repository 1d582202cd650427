using UnityEngine;

/// <summary>
/// Spawns the windows of a floor with their decor, balcony and addon, as the level file gives them.
/// </summary>
public class WindowFactory : MonoBehaviour {
    public enum WindowType { NONE, SIMPLE }
    public enum BalconyType { NONE, SIMPLE, BROKEN }
    public enum AddonType { NONE, CLOUD, DRONE, FLOCK, JET_PACK, PEOPLE, KEY }

    /// <summary>
    /// Where a window's bottom sits, as a fraction of the floor height from the floor centre.
    /// </summary>
    [SerializeField]
    private float bottomYOffset;

    private GameObject windowPrefab;
    private GameObject balconyPrefab;
    private GameObject brokenBalconyPrefab;
    private PowerUpFactory powerUpFactory;

    private void Awake() {
        // Prefabs and pools are set up once in Awake; GetWindow before Awake would find no prefab.
        windowPrefab = PrefabsLoader.GetPrefab("Window") as GameObject;
        balconyPrefab = PrefabsLoader.GetPrefab("Balcony") as GameObject;
        brokenBalconyPrefab = PrefabsLoader.GetPrefab("BrokenBalcony") as GameObject;
        windowPrefab.CreatePool();
        balconyPrefab.CreatePool();
        brokenBalconyPrefab.CreatePool();
        // Expects PowerUpFactory on this same object, as Scenes.BuildGameScene adds it.
        powerUpFactory = GetComponent<PowerUpFactory>();
    }

    public float GetBottomYOffset() {
        return bottomYOffset;
    }

    public GameObject GetWindow(LevelFileParser.LevelTxt.WindowTxt windowTxt) {
        var window = windowPrefab.Spawn();
        var isSimple = windowTxt.windowType == WindowType.SIMPLE;
        // A NONE window is still spawned with its sprite off, so a balcony or addon can hang from
        // it.
        window.GetComponent<SpriteRenderer>().enabled = isSimple;
        // FloorFactory.FixDecor then thins the decor out across floors.
        window.transform.FindChild("DecorChair").gameObject.SetActive(isSimple && Random.Range(0, 2) == 1);
        window.transform.FindChild("DecorPlant").gameObject.SetActive(isSimple && Random.Range(0, 2) == 1);

        GameObject balcony = null;
        if (windowTxt.balconyType == BalconyType.SIMPLE) {
            balcony = balconyPrefab.Spawn();
            // Init runs on every spawn, because a pooled copy keeps its state from its last use.
            balcony.GetComponent<BalconyScript>().Init();
        } else if (windowTxt.balconyType == BalconyType.BROKEN) {
            balcony = brokenBalconyPrefab.Spawn();
            balcony.GetComponent<BrokenBalconyScript>().Init();
        }
        if (balcony != null) {
            // The balcony is centred on the window.
            balcony.transform.parent = window.transform;
            balcony.transform.localPosition = Vector3.zero;
        }

        if (windowTxt.powerUpType != AddonType.NONE) {
            var addon = powerUpFactory.GetPowerUp(windowTxt.powerUpType);
            addon.transform.parent = window.transform;
            // Each addon's own height above the window centre: a key sits at 0.6.
            addon.transform.localPosition = new Vector3(0, addon.GetComponent<PowerUpPoolScript>().yOffset);
        }
        return window;
    }
}

/*
 * Builds the tower floor by floor from the parsed level file as the camera rises, and recycles
 * floors that fall far below the view. Awake loads the prefabs and measures floor height. Start
 * parses the level and scales the window positions. FixedUpdate then calls GenerateFloor until the
 * floors reach the top of the view, and adds the roof after the last parsed floor. Init recycles
 * every live floor and rewinds the counters, so the next FixedUpdate rebuilds from the bottom.
 */
using System.Collections.Generic;
using UnityEngine;

public class FloorFactory : MonoBehaviour {
    private GameObject floorPrefab;
    private GameObject roofPrefab;
    private GameObject bridgePrefab;
    private GameObject groundFloorObject;
    private TextAsset levelFile;
    private LevelFileParser.LevelTxt levelTxt;
    private WindowFactory windowFactory;
    /// <summary>
    /// After Start this is the same array as levelTxt.windowsPositions, so the in-place scaling
    /// there also changes the parsed values.
    /// </summary>
    private static float[] windowPosition;
    private float bottomYOffset;
    private float lastYPosition = 0;
    /// <summary>
    /// Index of the next floor to build. When it equals the parsed floor count the roof comes next,
    /// and one past that means the tower is complete.
    /// </summary>
    private int currentFloor = 0;
    private List<GameObject> floors;
    public float bottomCullingOffset;

    private float floorHeight;
    private float floorBottomOffset;

    /// <summary>
    /// Whether the previous floor, and the one before it, kept a decor item; AddWindows reads these
    /// and shifts them.
    /// </summary>
    private bool IsOneBeforeHasDecor = false;
    private bool IsTwoBeforeHasDecor = false;

    // Use this for initialization
    public void Awake () {
        ConfigPrefabs();
        windowFactory = gameObject.GetComponent<WindowFactory>();
        floorHeight = floorPrefab.GetComponent<FloorPoolScript>().floorSprites[0].bounds.size.y;   
        // Centre y of floor 0: the ground's centre plus half its height reaches its top, and half
        // a floor more centres the first floor on it. For example, ground at -4, ground height 2
        // and floor height 1.5 give -4 + 1 + 0.75 = -2.25.
        floorBottomOffset = groundFloorObject.transform.position.y + groundFloorObject.GetComponent<SpriteRenderer>().sprite.bounds.size.y/2 +
            floorHeight/2;
    }

    private void ConfigPrefabs() {
        floorPrefab = PrefabsLoader.GetPrefab("Floor") as GameObject;        

        // turn factory floor into pool
        ObjectPoolExtensions.CreatePool(floorPrefab);

        // create ground floor
        Object groundFloor = PrefabsLoader.GetPrefab("GroundFloor");
        groundFloorObject = Instantiate(groundFloor) as GameObject;

        roofPrefab = PrefabsLoader.GetPrefab("RoofFloor") as GameObject;

        bridgePrefab = PrefabsLoader.GetPrefab("Bridge") as GameObject;

        levelFile = PrefabsLoader.GetPrefab("level.txt") as TextAsset;
    }
	
    private void Start() {
        GetFloorHeight();

        // calculates bottom position of windows
        bottomYOffset = floorHeight * windowFactory.GetBottomYOffset();

        // parse level file to floor list
        levelTxt = LevelFileParser.ParseLevel(levelFile);

        // tweak windows position
        windowPosition = levelTxt.windowsPositions;
        // Positions are multiplied by the floor sprite width, so -0.375 on a 4-unit-wide sprite
        // becomes an x offset of -1.5.
        for (var i = 0; i < windowPosition.Length; i++) {
            windowPosition[i]*= floorPrefab.GetComponent<SpriteRenderer>().sprite.bounds.size.x;
        }

        // reset vars
        currentFloor = 0;
        lastYPosition = 0;
    }

    public void Init() {
        if (floors == null) {
            floors =  new List<GameObject>();
        }

        // recycle floores and list
        for (var i = floors.Count - 1; i >= 0; i--) {            
            var floor = floors[i];
            floors.Remove(floor);
            floor.GetComponent<FloorPoolScript>().FloorRecycle();        
        }


        // reset vars
        currentFloor = 0;
        lastYPosition = 0;
    }

    private void FixedUpdate() {

        // generate floors
        if (levelTxt == null) {
            Debug.Log("levelTxt is null!!!");
            return;
        }

        // The <= test allows one extra pass with currentFloor equal to the count, which builds the
        // roof; after that, generation stops even if the camera keeps rising.
        while (currentFloor <= levelTxt.floors.Count && lastYPosition < Camera.main.transform.position.y + Camera.main.orthographicSize) {
            GenerateFloor();
        }

        // destroy unused floors // throw in recycle bin
        for (var i = floors.Count - 1; i >= 0; i--) {
            var floor = floors[i];
            // Culls below camera y minus orthographicSize times bottomCullingOffset; camera at 20,
            // size 5 and offset 1.5 cull floors whose centre is under 12.5.
            if (floor.transform.position.y < Camera.main.transform.position.y - Camera.main.orthographicSize * bottomCullingOffset) {
                floors.Remove(floor);
                floor.GetComponent<FloorPoolScript>().FloorRecycle();
            }
        }
    }

    public void GenerateFloor() {
        GameObject floor;
        // Floors stack at floorHeight spacing, and each index sits 0.02 lower, so neighbouring
        // floors overlap. Height 1.5, offset -2.25 and floor 4 give 6 - 2.25 - 0.08 = 3.67.
        var yPos = floorHeight * currentFloor + floorBottomOffset;

        yPos -= 0.02f * currentFloor;

        if (currentFloor == levelTxt.floors.Count) {
            // create roof
            floor = Instantiate(roofPrefab);
            var roofOffset = floor.GetComponent<FloorPoolScript>().roofOffset;
            // The roof is a fresh instance, not a pooled one; its pivot moves down half a floor
            // and up by the prefab's roofOffset.
            floor.transform.position = new Vector3(0, yPos - floorHeight/2 + roofOffset);
            floor.name = "RoofFloor";
        } else {
            // create main floor
            floor = floorPrefab.Spawn(new Vector3(0, yPos));

            // True for the top parsed floor, or when the next floor uses another sprite index. The
            // || short-circuits, so floors[currentFloor + 1] is never read past the end.
            // FloorPoolScript.Init uses this to choose the divider sprite.
            var isLastFloorInSequence = currentFloor == levelTxt.floors.Count - 1 ||
                levelTxt.floors[currentFloor].floorSpriteIndex != levelTxt.floors[currentFloor + 1].floorSpriteIndex;

            floor.GetComponent<FloorPoolScript>().Init(levelTxt.floors[currentFloor].floorSpriteIndex, isLastFloorInSequence);
            AddWindows(floor);

            // add bridge
            if (levelTxt.floors[currentFloor].isContainBridge) {
                if (bridgePrefab == null) {
                    // The floor is kept without its bridge, so the tower goes on building.
                    Debug.LogError("level txt contain bridge, but in the scene there is no bredgePrefab attached to floor factory.");
                } else {
                    var bridge = bridgePrefab.Spawn();
                    bridge.transform.parent = floor.transform;
                    bridge.transform.localPosition = Vector2.zero;
                }
            }
        }

        // add floor number
        CreateFloorLabel(floor);

        // sotr this floor
        lastYPosition = floor.transform.position.y;
        floors.Add(floor);
        currentFloor ++;
    }


    private void CreateFloorLabel(GameObject floorObject) {
        // Debug builds only. The label is currentFloor + 1 because this runs before the counter
        // advances. FloorRecycle finds it by the name FloorIndex.
        if (Debug.isDebugBuild) {
            var index = new GameObject();
            index.name = "FloorIndex";
            index.AddComponent<TextMesh>();
            index.GetComponent<TextMesh>().characterSize = 0.4f;
            index.GetComponent<TextMesh>().fontStyle = FontStyle.Bold;
            index.GetComponent<TextMesh>().color = Color.red;
            index.GetComponent<TextMesh>().text = (currentFloor+1).ToString();
            index.GetComponent<TextMesh>().alignment = TextAlignment.Right;
            index.transform.parent = floorObject.transform;
            index.GetComponent<Renderer>().sortingOrder = 100;

            var floorWidth = floorObject.GetComponent<SpriteRenderer>().bounds.size.x;
            index.transform.localPosition = new Vector3(-floorWidth/2 + 0.1f, 0);
        }
    }


    private void AddWindows(GameObject floorObject) {
        bool isHaveDecor = false;

        // If the two previous floors both kept decor, this floor starts as if decor were already
        // used, so FixDecor hides every chair and plant on it.
        if (IsOneBeforeHasDecor && IsTwoBeforeHasDecor) {
            isHaveDecor = true;
        }

        for (int i = 0; i < windowPosition.Length; i++) {
            var windowTxt = levelTxt.floors[currentFloor].windows[i];
            var window = windowFactory.GetWindow(windowTxt);
            isHaveDecor = FixDecor(isHaveDecor, window);
            window.transform.parent = floorObject.transform;
            window.transform.localPosition = new Vector3(windowPosition[i], bottomYOffset);
        }
        // Shifts the history by one floor. After a suppressed floor the one-before flag is forced
        // to false, so decor can return on the next floor and never appears on three floors in a
        // row.
        if (IsOneBeforeHasDecor && IsTwoBeforeHasDecor) {
            IsTwoBeforeHasDecor = IsOneBeforeHasDecor;
            IsOneBeforeHasDecor = false;
        } else {
            IsTwoBeforeHasDecor = IsOneBeforeHasDecor;
            IsOneBeforeHasDecor = isHaveDecor;
        }
    }

    /// <summary>
    /// Expects both DecorChair and DecorPlant children. The chair is checked first, so if both are
    /// active and no decor is used yet, the chair stays and the plant is hidden.
    /// </summary>
    private static bool FixDecor(bool isHaveDecor, GameObject window) {
        var chair = window.transform.FindChild("DecorChair");
        var plant = window.transform.FindChild("DecorPlant");

        if (chair.gameObject.activeSelf) {
            if (!isHaveDecor) {
                isHaveDecor = true;
            } else {
                chair.gameObject.SetActive(false);
            }
        }

        if (plant.gameObject.activeSelf) {
            if (!isHaveDecor) {
                isHaveDecor = true;
            } else {
                plant.gameObject.SetActive(false);
            }
        }
        return isHaveDecor;
    }


 // GET METHODS
    internal float GetFloorHeight() {
        return floorHeight;
    }


    /// <summary>
    /// Counts parsed floors only, not the roof; -1 means the level is not parsed yet.
    /// </summary>
    public int GetMaxFloorCount() {
        if (levelTxt != null && levelTxt.floors != null) {
            return levelTxt.floors.Count;
        }
        return -1;
    }

    internal float GetBottomFloorOffset() {
        return floorBottomOffset;
    }

    public Vector3 GetFloorObjectSize() {
        return groundFloorObject.GetComponent<SpriteRenderer>().bounds.size;
    }

    public Vector3 GetFloorObjectPosition() {
        return groundFloorObject.transform.position;
    }
}

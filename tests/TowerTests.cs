/*
 * Checks how the tower is built from a level file and kept small: floors are placed bottom up with
 * their windows, balconies, addons, sprites and bridges, and floors that fall below the camera go
 * back to their pools along with what they hold. Floors finds the active floors, Label reads a
 * floor's number, or its name when it has none, and Window picks a window counting from the left.
 * A parser test also reads a small level text directly.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TowerTests
{
    private static GameObject[] Floors()
    {
        return Resources.FindObjectsOfTypeAll<FloorPoolScript>().Where(f => f.gameObject.activeInHierarchy).Select(f => f.gameObject).ToArray();
    }

    private static string Label(GameObject floor)
    {
        var label = floor.transform.FindChild("FloorIndex");
        return label == null ? floor.name : label.GetComponent<TextMesh>().text;
    }

    private static Transform Window(GameObject floor, int index)
    {
        // Only children with a WindowPoolScript count; they are sorted by x, so index 0 is the
        // leftmost window.
        return Enumerable.Range(0, floor.transform.childCount).Select(floor.transform.GetChild).Where(t => t.GetComponent<WindowPoolScript>() != null).OrderBy(t => t.position.x).ElementAt(index);
    }

    [Fact]
    public void BuildsTheLevelFileBottomUpRecyclingWhatFallsBelowTheCamera()
    {
        Play.Level(1);
        var floors = Floors().OrderBy(f => f.transform.position.y).ToArray();
        Assert.Equal(new[] { "1", "2", "3", "4", "5" }, floors.Select(Label));
        // The lowest floor must still lie above the bottom edge of the camera's view.
        Assert.True(floors[0].transform.position.y > Camera.main.transform.position.y - Camera.main.orthographicSize);
        // Level 1, floor 3: "0,0,1-k,1,0"; floor 5 ends the first sprite's run: "0,0,2,1,0-f".
        var keyWindow = Window(floors[2], 2);
        Assert.NotNull(keyWindow.FindChild("Balcony(Clone)"));
        Assert.NotNull(keyWindow.FindChild("Key(Clone)"));
        Assert.Null(Window(floors[2], 0).FindChild("Balcony(Clone)"));
        Assert.NotNull(Window(floors[4], 2).FindChild("BrokenBalcony(Clone)"));
        Assert.NotNull(Window(floors[4], 4).FindChild("Birds(Clone)"));
        Assert.Null(floors[3].transform.FindChild("devider").GetComponent<SpriteRenderer>().sprite);
        Assert.Equal("devider0", floors[4].transform.FindChild("devider").GetComponent<SpriteRenderer>().sprite.name);
        // Keeps the 25 windows of the first five floors so that their reuse can be checked later.
        var firstWindows = floors.SelectMany(f => Enumerable.Range(0, 5).Select(i => Window(f, i).gameObject)).ToList();

        // Holding the character at 20 and then 33 moves the camera up far enough for floor 1 to be
        // recycled and the roof to be built.
        Play.Raise(20);
        Play.Raise(33);
        floors = Floors();
        Assert.DoesNotContain(floors, f => Label(f) == "1");
        Assert.Contains(floors, f => f.tag == "RoofFloor");
        Assert.NotNull(floors.Single(f => Label(f) == "11").transform.FindChild("Bridge8(Clone)"));
        Assert.Equal("floor2", floors.Single(f => Label(f) == "13").GetComponent<SpriteRenderer>().sprite.name);
        // At least one of the first windows must now be active under a floor other than floor 1,
        // which shows windows are reused.
        Assert.Contains(firstWindows, w => w.activeInHierarchy && w.transform.parent != null && Label(w.transform.parent.gameObject) != "1");
    }

    [Fact]
    public void AMissingBridgePrefabLeavesTheBridgeOutAndBuildsOn()
    {
        var bridge = Resources.Load("Level1/Bridge");
        // Resources.Add replaces the bridge prefab with null for this test; the finally block
        // below puts the original back.
        Resources.Add("Level1/Bridge", null);
        try
        {
            Play.Level(1);
            var factory = Play.Find<FloorFactory>();
            // Floors 6 to 12; level 1's floor 11 has the bridge.
            for (var i = 0; i < 7; i++)
                factory.GenerateFloor();

            var floors = Floors();
            Assert.Null(floors.Single(f => Label(f) == "11").transform.FindChild("Bridge8(Clone)"));
            // Building goes on past the missing bridge: exactly one floor 12 exists.
            Assert.Single(floors, f => Label(f) == "12");
        }
        finally
        {
            Resources.Add("Level1/Bridge", bridge);
        }
    }

    [Fact]
    public void ParserReadsCommentsPositionsSpritesBridgesAndLetters()
    {
        var level = LevelFileParser.ParseLevel(new TextAsset(
            "// top first\n\nWINDOWS_POSITIONS: -0.4;-0.2;0;0.2;0.4\n[2]3-B:x-c,0-d,1-f,2-j,0-p\n2:1-k,x,0,0,0\r\n[1]1:0,0,0,0,x\n"));

        Assert.Equal(new[] { -0.4f, -0.2f, 0, 0.2f, 0.4f }, level.windowsPositions);
        // Floors come out bottom first; floor "2" has no bracket yet gets sprite 2 from the "[2]"
        // line above it in the file, and only "3-B" has a bridge.
        Assert.Equal(new[] { 1, 2, 2 }, level.floors.Select(f => f.floorSpriteIndex));
        Assert.Equal(new[] { false, false, true }, level.floors.Select(f => f.isContainBridge));
        var top = level.floors[2].windows;
        Assert.Equal(WindowFactory.WindowType.NONE, top[0].windowType);
        // Per window, "x" gives no window, 0 gives no balcony, 1 a simple and 2 a broken one;
        // after the dash, c, d, f, j, p and k pick the addon.
        Assert.Equal(new[] { WindowFactory.BalconyType.NONE, WindowFactory.BalconyType.NONE, WindowFactory.BalconyType.SIMPLE, WindowFactory.BalconyType.BROKEN, WindowFactory.BalconyType.NONE }, top.Select(w => w.balconyType));
        Assert.Equal(new[] { WindowFactory.AddonType.CLOUD, WindowFactory.AddonType.DRONE, WindowFactory.AddonType.FLOCK, WindowFactory.AddonType.JET_PACK, WindowFactory.AddonType.PEOPLE }, top.Select(w => w.powerUpType));
        Assert.Equal(WindowFactory.AddonType.KEY, level.floors[1].windows[0].powerUpType);
        Assert.Equal(WindowFactory.AddonType.NONE, level.floors[1].windows[1].powerUpType);
    }

    [Fact]
    public void RecyclingAFloorHandsItsBalconiesAndAddonsBackToTheirPools()
    {
        Play.Level(1);
        var floor = Floors().Single(f => Label(f) == "3");
        var window = Window(floor, 2);
        var balcony = window.FindChild("Balcony(Clone)").gameObject;
        var key = window.FindChild("Key(Clone)").gameObject;

        // Recycling must detach and deactivate the floor together with its window, balcony and
        // key, while the divider stays a child of the floor.
        floor.GetComponent<FloorPoolScript>().FloorRecycle();

        foreach (var recycled in new[] { floor, window.gameObject, balcony, key })
        {
            Assert.False(recycled.activeSelf);
            Assert.Null(recycled.transform.parent);
        }
        Assert.NotNull(floor.transform.FindChild("devider"));
        // The next spawn from each prefab must return the very balcony and key that were recycled.
        Assert.Same(balcony, (PrefabsLoader.GetPrefab("Balcony") as GameObject).Spawn());
        Assert.Same(key, (PrefabsLoader.GetPrefab("PowerUps/Key") as GameObject).Spawn());
    }
}

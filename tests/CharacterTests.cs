/*
 * Plays levels of the game and checks what the character, the hazards it meets and the game
 * manager do. Each test loads a level through Play, moves the character or raises it to an object,
 * triggers or collides with that object, and steps time. It then asserts on the character's
 * Rigidbody2D velocity, its animator state, what is playing, Time.timeScale, the camera's height
 * and the end title. Input.acceleration, Time.timeScale, CreditsManager.instance and
 * GoogleAnalyticsV4.hits are static and outlive a test, so the tilt test puts the tilt back and
 * the analytics test counts from a starting value.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CharacterTests
{
    private static Rigidbody2D Body()
    {
        return Play.character.GetComponent<Rigidbody2D>();
    }

    private static string Animation()
    {
        return Play.character.GetComponent<Animator>().state;
    }

    /// <summary>
    /// Gives the clip name, with " loop" added for a looping source, or "none" when the object has
    /// no AudioSource or it is silent, so the looping jetpack reads "JetPackSound loop".
    /// </summary>
    private static string Sound(GameObject emitter)
    {
        var source = emitter.GetComponent<AudioSource>();
        return source != null && source.isPlaying ? source.clip.name + (source.loop ? " loop" : "") : "none";
    }

    [Fact]
    public void JumpsOffTheGroundAndBalconiesSteeredByTiltWithTheCameraFollowing()
    {
        Play.Level(1);
        var cameraStart = Camera.main.transform.position.y;

        Play.Frames(4);

        Assert.True(Play.character.currentFloor >= 2);
        Assert.True(Camera.main.transform.position.y > cameraStart);
        Input.acceleration = new Vector3(-0.5f, 0, 0);
        Play.Frames(0.1f);
        // Horizontal speed is expected to be ten times the tilt, so -0.5 gives -5, and the 3 is
        // the number of decimal places compared.
        Assert.Equal(-5, Body().velocity.x, 3);
        // The tilt is static, so if it were left set it would keep steering the character in the
        // tests that follow.
        Input.acceleration = Vector3.zero;
    }

    [Fact]
    public void BrokenBalconyDropsItsHalvesAndHidesThemTwoSecondsLater()
    {
        Play.Level(1);
        var broken = Play.Find<BrokenBalconyScript>();
        var left = broken.transform.GetChild(0);
        var y = left.position.y;

        Play.Trigger(broken.gameObject);
        Play.Frames(1);

        Assert.False(broken.GetComponent<BoxCollider2D>().enabled);
        Assert.True(left.position.y < y - 1);
        // The steps of 1 and 1.1 add to 2.1, just past the two seconds in the test's name, so the
        // halves should be hidden by then.
        Play.Frames(1.1f);
        Assert.False(left.gameObject.activeSelf);
    }

    [Fact]
    public void BirdKnocksTheCharacterOutAndTheViewDropsToALoss()
    {
        Play.Level(1);
        var birds = Play.RaiseTo("Birds");
        var cameraHigh = Camera.main.transform.position.y;

        Play.Trigger(birds);

        Assert.False(Play.character.isAlive);
        Play.Frames(6);
        // The camera must end more than 3 below where it stood when the birds were hit, so the
        // view goes down after the falling character.
        Assert.True(Camera.main.transform.position.y < cameraHigh - 3);
        Assert.Equal("You fell!", Play.Title());
    }

    /// <summary>
    /// Every row raises the character to an object named Cloud, but each level expects its own
    /// animation and clip, played from the cloud's collisionAudioSource child.
    /// </summary>
    [Theory]
    [InlineData(5, "SandAnimation", "Sand")]
    [InlineData(6, "FreezeAnimation", "Freez")]
    [InlineData(1, "ElectrocutedAnimation", "Electrocuted")]
    public void CloudsSlowTheClimbEachLevelItsOwnWay(int level, string animation, string sound)
    {
        Play.Level(level);
        var cloud = Play.RaiseTo("Cloud");

        Play.Trigger(cloud);

        Assert.Equal(animation, Animation());
        Assert.Equal(0.5f, Time.timeScale);
        Assert.Equal(sound, Sound(cloud.transform.FindChild("collisionAudioSource").gameObject));
        // The slow motion must be over within 2.1 of the hit, with the time scale back to 1.
        Play.Frames(2.1f);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void PeoplePushTheCharacterDownInSlowMotion()
    {
        Play.Level(1);
        var people = Play.RaiseTo("People");
        Body().velocity = new Vector2(0, 3);

        Play.Trigger(people);

        // The upward 3 set before the hit must be replaced by a downward 7 rather than added to,
        // which would give -4, and the character survives.
        Assert.Equal(-7, Body().velocity.y);
        Assert.True(Play.character.isAlive);
        Assert.Equal(0.5f, Time.timeScale);
        Assert.StartsWith("PeoplePushAnimation", people.GetComponent<Animator>().state);
        Assert.Equal("PeoplePush", Sound(people));
    }

    [Fact]
    public void JetpackCarriesItsFloorsUpAndADroneIsRefusedMeanwhile()
    {
        Play.Level(1);
        var jetPack = Play.RaiseTo("JetPack");
        var startFloor = Play.character.currentFloor;

        Play.Trigger(jetPack);
        Play.Frames(0.1f);

        var powerUps = Play.character.GetComponent<CharacterPowerUpsScript>();
        Assert.True(powerUps.hasPowerUp);
        Assert.False(jetPack.activeSelf);
        Assert.Equal(6, Body().velocity.y, 3);
        Assert.Equal("JetPackSound loop", Sound(Play.character.gameObject));
        var drone = Play.Find<DronePowerUpScript>().gameObject;
        // While the jetpack is active, a super drone is refused both by the direct call and by
        // touching it, and the touched drone stays in the level.
        Assert.False(powerUps.TryToGetDronePowerUps(DroneType.Super));
        Play.Trigger(drone);
        Assert.True(drone.activeSelf);

        // At most 600 steps of 1/60, ten seconds in all, ending as soon as the jetpack wears off,
        // so a jetpack that never ends fails the floor check instead of hanging the run.
        for (var i = 0; i < 600 && powerUps.hasPowerUp; i++)
            Play.Frames(1f / 60);
        Assert.Equal(startFloor + 3, Play.character.currentFloor);
        Assert.Equal(1, Body().gravityScale);
        Assert.Equal("none", Sound(Play.character.gameObject));
    }

    [Fact]
    public void KeysAreCountedIntoTheHudWithTheirSound()
    {
        Play.Level(1);
        var key = Play.RaiseTo("Key");

        Play.Trigger(key);

        Assert.Equal(1, Play.character.GetKeyCount());
        Assert.False(key.activeSelf);
        // The first three children of the keys HUD are the slots, and after one key only the first
        // shows the filled sprite.
        var slots = Enumerable.Range(0, 3).Select(i => Play.manager.keysGUIScript.transform.GetChild(i).GetComponent<UnityEngine.UI.Image>().sprite);
        Assert.Equal(new[] { "keyFilled", "keyEmpty", "keyEmpty" }, slots.Select(s => s.name));
        Assert.Equal("Key", Sound(Play.manager.gameObject));
    }

    [Fact]
    public void RoofWinsAndFallingBelowTheViewLoses()
    {
        Play.Level(1);
        Play.Raise(33);
        Play.Collide(Play.Find<LevelWinCheckerScript>().gameObject);
        Assert.Equal("You made it!", Play.Title());

        Play.manager._RestartGame();
        Play.Raise(12);
        // The body is held kinematic while the below-view check runs, then released so the fall
        // can play on to the end title.
        Body().isKinematic = true;
        // The bottom edge of the orthographic view is the camera's y minus orthographicSize, so
        // this places the character one unit below what is seen.
        Play.character.transform.position = new Vector3(0, Camera.main.transform.position.y - Camera.main.orthographicSize - 1);
        Play.Frames(0.1f);
        Assert.False(Play.character.isAlive);
        Body().isKinematic = false;
        Play.Frames(4);
        Assert.Equal("You fell!", Play.Title());
    }

    [Theory]
    [InlineData(1, true)]
    [InlineData(2, false)]
    public void GroundBouncesOnlyAJumpFromFloorOneOrBelow(int lastJumpFloor, bool bounces)
    {
        Play.Level(1);
        // A last jump from floor 1 bounces the character up at 8 and keeps the end panel hidden,
        // while from floor 2 it dies with no vertical speed and the panel shows.
        Play.character.lastJumpFloorIndex = lastJumpFloor;

        Play.Collide(Play.Find<GroundScript>().gameObject);

        Assert.Equal(bounces, Play.character.isAlive);
        Assert.Equal(bounces ? 8 : 0, Body().velocity.y);
        Assert.Equal(!bounces, Play.manager.endGamePanel.gameObject.activeSelf);
    }

    [Fact]
    public void DeadCharacterLandingOnABalconyBreaksItsLegs()
    {
        Play.Level(1);
        // Setting isAlive false directly gives a character that is already knocked out, so this
        // balcony hit is the landing of a fall.
        Play.character.isAlive = false;

        Play.Collide(Play.Find<BalconyScript>().gameObject);

        Assert.Equal("BrokeLegsAnimation", Animation());
        Assert.Equal("You fell!", Play.Title());
    }

    [Fact]
    public void TheEndOfARunIsReportedOnce()
    {
        Play.Level(1);
        var lives = CreditsManager.instance.GetCredits();
        // The hits list keeps what earlier tests added, so only the hits added here are compared.
        var finishes = GoogleAnalyticsV4.hits.Count(h => h.Contains("FinishLevelWithLives"));

        // There are two runs: the first reaches the top and then dies, and the second, after the
        // restart, dies twice. One credit lost in all and exactly two finish reports mean a death
        // after the top, or a second death, reports nothing more.
        Play.character.ReachTop();
        Play.character.Die();
        Play.manager._RestartGame();
        Play.character.Die();
        Play.character.Die();

        Assert.Equal(lives - 1, CreditsManager.instance.GetCredits());
        Assert.Equal(finishes + 2, GoogleAnalyticsV4.hits.Count(h => h.Contains("FinishLevelWithLives")));
    }
}

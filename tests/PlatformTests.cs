/*
 * Tests PlatformTilting, which picks the platform the coin is on and turns it from keys, tilt or
 * touches. Also tests the single-platform scripts that restore, rotate, move, flip, resize,
 * teleport and change gravity. Each test builds its scene through Helper.Load, steps whole frames,
 * and compares rotations, positions and scales with values worked from the frame count. The
 * numbers take ten frames as 0.2 s, as the rotating test shows: speed 45 over ten frames adds 9
 * degrees.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Helper;

public class PlatformTests
{
    static Rigidbody2D Body(string name) => GameObject.Find(name).GetComponent<Rigidbody2D>();

    // Platforms holds the tilting, turned off where only its fields are read.
    static PlatformTilting Tilting(bool enabled = false)
    {
        var tilting = Make("Platforms", tag: "Platforms", components: typeof(PlatformTilting)).GetComponent<PlatformTilting>();
        tilting.enabled = enabled;
        return tilting;
    }

    // Three platforms of 2 x 0.2 units at y 0, -3 and -6, the coin on the first.
    static void Tower()
    {
        // Tilting(true) leaves PlatformTilting running, so the keys and the coin's position choose
        // and turn a platform.
        var platforms = Tilting(true).transform;
        for (int i = 0; i < 3; i++) {
            var platform = Make("Platform" + i, platforms, components: new[] { typeof(Rigidbody2D), typeof(SpriteRenderer) });
            platform.GetComponent<SpriteRenderer>().sprite = new Sprite("Platform", new Vector2(20, 2));
            platform.transform.localScale = new Vector3(0.1f, 0.1f, 1);
            platform.transform.position = new Vector3(0, -3 * i);
        }
        // The coin starts at y 0.3, above the top of Platform0 at 0.1.
        Make("Coin", tag: "Player", components: new[] { typeof(Rigidbody2D), typeof(SpriteRenderer) }).transform.position = new Vector3(0, 0.3f);
        Make("Canvas", components: typeof(ScoreCount));
    }

    static void TurnedTower()
    {
        Tower();
        // Platform0 now rests at −90 degrees, to show that turning does not depend on the resting
        // angle.
        GameObject.Find("Platform0").transform.eulerAngles = new Vector3(0, 0, -90);
    }

    [Fact]
    public void TheArrowsTurnTheActivePlatformAndItEasesBackUntilTheCoinFallsPast()
    {
        Load("Level", Tower);
        Input.keysHeld.Add(KeyCode.LeftArrow);
        Frames(10);
        // Ten frames with the left arrow held give 18 degrees, which is 1.8 degrees a frame.
        Assert.Equal(18, Body("Platform0").rotation, 3);
        Input.keysHeld.Clear();
        Frames(10);
        // Once released, the angle shrinks by a factor of 0.98 each frame: 18 × 0.98^10 is about
        // 14.71.
        Assert.Equal(18 * System.Math.Pow(0.98, 10), Body("Platform0").rotation, 3);
        Input.keysHeld.Add(KeyCode.RightArrow);
        Frames(10);
        // The right arrow takes the same 18 degrees off that value, while Platform1, never active,
        // stays at 0.
        Assert.Equal(18 * System.Math.Pow(0.98, 10) - 18, Body("Platform0").rotation, 3);
        Assert.Equal(0, Body("Platform1").rotation);

        var tilting = GameObject.Find("Platforms").GetComponent<PlatformTilting>();
        var coin = GameObject.Find("Coin").transform;
        // At −1.5 the coin lies between Platform0 at 0 and Platform1 at −3, so the falling coin
        // makes Platform1 active.
        coin.position = new Vector3(0, -1.5f);
        Frames(1);
        Assert.Equal("Platform1", tilting.platform.name);
        // With gravity turned the coin rises past it, back to the one above.
        tilting.gravity = true;
        Frames(1);
        Assert.Equal("Platform0", tilting.platform.name);

        // Climbing back to the top and falling off it, the coin comes to the next one down, here
        // below its centre as on the low end of a tilted platform; with gravity turned the same
        // holds upward.
        Input.keysHeld.Clear();
        tilting.gravity = false;
        coin.position = new Vector3(0, -6.5f);
        Frames(2);
        // Back at 0.5, above the top, the coin picks Platform0. At −3.5, half a unit below
        // Platform1's centre, it still picks Platform1.
        coin.position = new Vector3(0, 0.5f);
        Frames(1);
        Assert.Equal("Platform0", tilting.platform.name);
        coin.position = new Vector3(0, -3.5f);
        Frames(1);
        Assert.Equal("Platform1", tilting.platform.name);
        tilting.gravity = true;
        // With gravity turned, the coin at −6.2, just below Platform2, picks Platform2. At −2.5,
        // above Platform1, it picks Platform1 again.
        coin.position = new Vector3(0, -6.2f);
        Frames(1);
        Assert.Equal("Platform2", tilting.platform.name);
        coin.position = new Vector3(0, -2.5f);
        Frames(1);
        Assert.Equal("Platform1", tilting.platform.name);

        // A platform that rests turned turns as fast as a level one.
        Load("Level", TurnedTower);
        Input.keysHeld.Add(KeyCode.LeftArrow);
        // Ten frames of left from −90 give −72, the same 18 degrees as the level platform.
        Frames(10);
        Assert.Equal(-72, Body("Platform0").rotation, 3);
    }

    [Fact]
    public void OnADesktopRReloadsAndWFinishes_OnAPhoneTheTiltOrATouchTurns()
    {
        Load("Level", Tower);
        var tilting = GameObject.Find("Platforms").GetComponent<PlatformTilting>();
        // On a desktop, W sets ScoreCount.finishTouch within one frame.
        Input.keysHeld.Add(KeyCode.W);
        Frames(1);
        Assert.True(GameObject.Find("Canvas").GetComponent<ScoreCount>().finishTouch);
        Input.keysHeld.Add(KeyCode.R);
        Frames(1);
        // R reloads the scene, so the PlatformTilting held from before is expected to convert to
        // false, as a destroyed object does.
        Assert.False(tilting);

        Load("Level", Tower);
        SystemInfo.deviceType = DeviceType.Handheld;
        // On a handheld, an acceleration x of 0.5 is expected to bring Platform0 to −45 degrees,
        // to one decimal place, after 300 frames.
        Input.acceleration = new Vector3(0.5f, 0);
        Frames(300);
        Assert.Equal(-45, Body("Platform0").rotation, 1);

        Load("Level", TurnedTower);
        SystemInfo.deviceType = DeviceType.Handheld;
        // rotate 1 selects touch turning on a phone. A touch at (100, 500) turns the −90 platform
        // to −72 in ten frames, the same 18 degrees as the left key.
        PlayerPrefs.SetInt("rotate", 1);
        Input.touches = new[] { new Touch { position = new Vector2(100, 500) } };
        Frames(10);
        Assert.Equal(-72, Body("Platform0").rotation, 3);
    }

    [Fact]
    public void AReleasedPlatformReturnsToItsStartAngleAfterHalfASecond()
    {
        Load("Level", () => {
            Tilting();
            Make("Platform", components: new[] { typeof(Rigidbody2D), typeof(RestoreRotation) });
        });
        Frames(1);
        Body("Platform").MoveRotation(30);
        // RestoreRotation waits before acting: 24 frames after the move the angle still reads 30.
        // Forty more frames bring it back to 0, to two decimals.
        Frames(24);
        Assert.Equal(30, Body("Platform").rotation);
        Frames(40);
        Assert.Equal(0, Body("Platform").rotation, 2);

        Body("Platform").MoveRotation(30);
        // Once the platform is PlatformTilting's active platform, 40 frames leave it at 30, so the
        // return is skipped while it is chosen.
        GameObject.Find("Platforms").GetComponent<PlatformTilting>().platform = GameObject.Find("Platform").transform;
        Frames(40);
        Assert.Equal(30, Body("Platform").rotation);
    }

    [Fact]
    public void ARotatingPlatformTurnsBySpeedTimesTimeFromItsStart()
    {
        Load("Level", () => {
            var platform = Make("Platform", components: new[] { typeof(Rigidbody2D), typeof(RotatingPlatform) });
            platform.transform.eulerAngles = new Vector3(0, 0, 10);
            platform.GetComponent<RotatingPlatform>().speed = 45;
        });
        Frames(10);
        // A start of 10 degrees plus 45 degrees a second over 0.2 s gives 19.
        Assert.Equal(19, Body("Platform").rotation, 3);
    }

    static MovingPlatform Moving()
    {
        var moving = Make("Platform", components: new[] { typeof(Rigidbody2D), typeof(MovingPlatform) }).GetComponent<MovingPlatform>();
        moving.transform.position = new Vector3(1, 2);
        moving.xspeed = moving.xmoveRange = 1;
        moving.yspeed = 2;
        moving.ymoveRange = 0.5f;
        moving.waitAtTopTime = 0.5f;
        return moving;
    }

    [Fact]
    public void AMovingPlatformFollowsItsSinePathAndWaitsAtTheCrest()
    {
        Load("Level", () => Moving());
        var platform = GameObject.Find("Platform").transform;
        Frames(10);
        // At t = 0.2, x is 1 + xmoveRange·sin(xspeed·t), which is 1 + sin 0.2. y is 2 +
        // 0.5·sin(2·0.2).
        Assert.Equal(1 + System.Math.Sin(0.2), platform.position.x, 4);
        Assert.Equal(2 + 0.5 * System.Math.Sin(0.4), platform.position.y, 4);
        var heights = new List<float>();
        for (int i = 0; i < 60; i++) {
            Frames(1);
            heights.Add(platform.position.y);
        }
        // top is the frame before the first repeated height. The crest is 2 + ymoveRange = 2.5,
        // and the height is expected to hold there for 25 more frames, the 0.5 s of waitAtTopTime.
        int top = Enumerable.Range(1, heights.Count - 1).First(i => heights[i] == heights[i - 1]) - 1;
        Assert.Equal(2.5, heights[top], 2);
        Assert.Equal(25, heights.FindLastIndex(y => y == heights[top]) - top);
    }

    [Fact]
    public void ATouchRelatedPlatformMovesOnlyInContact_ALocalOneAlongItsTurn()
    {
        Load("Level", () => Moving().touchRelated = true);
        var platform = GameObject.Find("Platform");
        Frames(10);
        // touchRelated keeps the platform at (1, 2) for ten frames. One OnCollisionStay2D moves it
        // by one frame's step, to x = 1 + sin 0.02.
        Assert.Equal(new Vector3(1, 2), platform.transform.position);
        platform.SendMessage("OnCollisionStay2D", new Collision2D(platform));
        Assert.Equal(1 + System.Math.Sin(0.02), platform.transform.position.x, 4);

        Load("Level", () => {
            var moving = Moving();
            // With localRotation set and the platform turned 90 degrees, the x motion runs along
            // world y. So x stays 1 and y becomes 2 + sin 0.2, with ymoveRange 0 removing the y
            // term.
            moving.localRotation = true;
            moving.ymoveRange = 0;
            moving.transform.eulerAngles = new Vector3(0, 0, 90);
        });
        Frames(10);
        Assert.Equal(1, GameObject.Find("Platform").transform.position.x, 4);
        Assert.Equal(2 + System.Math.Sin(0.2), GameObject.Find("Platform").transform.position.y, 4);
    }

    [Fact]
    public void AFlippingPlatformFlipsOnItsDelaysUntilThePlayerStopsIt()
    {
        Load("Level", () => {
            Tilting();
            var flip = Make("Platform", components: new[] { typeof(Rigidbody2D), typeof(RestoreRotation), typeof(PlatformSandwitchRotate) }).GetComponent<PlatformSandwitchRotate>();
            flip.startTime = 0.1f;
            flip.firstFlipRotation = 90;
            flip.secondFlipRotation = -30;
            flip.secondFlipDelay = 0.2f;
            flip.firstFlipDelay = 0.3f;
            flip.stopOnTouch = true;
        });
        var platform = GameObject.Find("Platform");
        Frames(15);
        // At frame 15 the body reads firstFlipRotation 90. At frame 25, eulerAngles.z reads 330,
        // which is secondFlipRotation −30 on a 0 to 360 scale. At frame 40 it is back at 90.
        Assert.Equal(90, Body("Platform").rotation);
        Frames(10);
        Assert.Equal(330, platform.transform.eulerAngles.z, 3);
        Frames(15);
        Assert.Equal(90, Body("Platform").rotation);
        // A Player contact with stopOnTouch set halts the flips. One hundred frames later,
        // RestoreRotation has the body at 0, to two decimals.
        platform.SendMessage("OnCollisionEnter2D", new Collision2D(Make("Coin", tag: "Player")));
        Frames(100);
        Assert.Equal(0, Body("Platform").rotation, 2);
    }

    static ResizePlatform Resizable()
    {
        Make("Coin", tag: "Player");
        var holder = Make("ResizablePlatform", Make("OtherPlatforms", tag: "OtherPlatforms").transform);
        var resize = Make("ResizablePlatformImage", holder.transform, components: new[] { typeof(AddStripes), typeof(ResizePlatform) }).GetComponent<ResizePlatform>();
        resize.transform.localScale = new Vector3(0.2f, 0.1f, 1);
        resize.shrink = true;
        resize.shrinkSpeed = resize.expandSpeed = 1;
        resize.shrinkLimit = 0.1f;
        resize.expandLimit = 0.2f;
        return resize;
    }

    [Fact]
    public void AResizingPlatformShrinksToItsLimitOrAlternates_OnTouchOnlyWhileThePlayerStays()
    {
        Load("Level", () => Resizable());
        var resize = GameObject.Find("ResizablePlatformImage").GetComponent<ResizePlatform>();
        // Shrinking from 0.2 for twenty frames is expected to end at or just under shrinkLimit
        // 0.1. The lowest x allowed is 0.079.
        Frames(20);
        Assert.InRange(resize.transform.localScale.x, 0.079f, 0.1f);

        Load("Level", () => Resizable().alternate = true);
        resize = GameObject.Find("ResizablePlatformImage").GetComponent<ResizePlatform>();
        // With alternate set, three frames at 0.02 a frame take x from 0.2 to 0.14, with expand
        // already set. Three more frames bring x back to 0.2, with shrink set again.
        Frames(3);
        Assert.Equal(0.14f, resize.transform.localScale.x, 4);
        Assert.True(resize.expand && !resize.shrink);
        Frames(3);
        Assert.Equal(0.2f, resize.transform.localScale.x, 4);
        Assert.True(resize.shrink && !resize.expand);

        // With resizeOnTouch, five frames change nothing. A stay from Box, which is not the
        // Player, leaves 0.2. A stay from the coin shrinks the platform one step, to 0.18.
        Load("Level", () => Resizable().resizeOnTouch = true);
        resize = GameObject.Find("ResizablePlatformImage").GetComponent<ResizePlatform>();
        Frames(5);
        resize.gameObject.SendMessage("OnCollisionStay2D", new Collision2D(Make("Box")));
        Assert.Equal(0.2f, resize.transform.localScale.x);
        resize.gameObject.SendMessage("OnCollisionStay2D", new Collision2D(GameObject.Find("Coin")));
        Assert.Equal(0.18f, resize.transform.localScale.x, 4);
    }

    [Fact]
    public void AResizablePlatformsMarkersAreRebuiltAsItShrinksOrGrows()
    {
        Load("Level", () => {
            var resize = Resizable();
            resize.transform.localScale = new Vector3(0.115f, 0.1f, 1);
            resize.shrinkLimit = 0.03f;
        });
        var holder = GameObject.Find("ResizablePlatform").transform;
        var markers = new List<int>();
        for (int i = 0; i < 6; i++) {
            Frames(1);
            // childCount − 1 counts the markers beside the image. Shrinking from 0.115 toward 0.03
            // gives 7, 5, 5, 3, 1, 1 over six frames, always an odd count.
            markers.Add(holder.childCount - 1);
        }
        Assert.Equal(new[] { 7, 5, 5, 3, 1, 1 }, markers);

        Load("Level", () => {
            var resize = Resizable();
            resize.transform.localScale = new Vector3(0.03f, 0.1f, 1);
            resize.shrink = false;
            resize.expand = true;
            resize.expandLimit = 0.06f;
        });
        // Growing from 0.03 toward expandLimit 0.06, three frames rebuild the markers to three.
        Frames(3);
        Assert.Equal(3, GameObject.Find("ResizablePlatform").transform.childCount - 1);
    }

    [Fact]
    public void AFastContactTeleportsTheCoinToTheOtherExit_ASlowOneDoesNothing()
    {
        Load("Level", () => {
            var pair = Make("Teleporters");
            for (int i = 0; i < 2; i++) {
                var portal = Make("Portal" + i, pair.transform);
                portal.transform.position = new Vector3(5 * i, -5 * i);
                var exit = Make("Exit", portal.transform).transform;
                exit.position = portal.transform.position;
                exit.eulerAngles = new Vector3(0, 0, 90 * i);
                // Each portal holds Exit at child 0 and the Teleport collider, tagged Teleporter,
                // at child 1. Portal 1's exit sits at (5, −5), turned 90 degrees.
                Make("Collider", portal.transform, "Teleporter", typeof(Teleport), typeof(BoxCollider2D));
            }
            Make("Coin", tag: "Player", components: typeof(Rigidbody2D));
        });
        var coin = GameObject.Find("Coin");
        var portals = GameObject.Find("Teleporters").transform;
        // A contact given (0, −0.4) leaves the coin at the origin. One given (0, −3) moves the
        // coin to portal 1's exit at (5, −5) with velocity (−3, 0): the speed is kept and the
        // direction follows the exit's turn.
        portals.GetChild(0).GetChild(1).gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(coin, new Vector2(0, -0.4f)));
        Assert.Equal(new Vector3(0, 0), coin.transform.position);
        portals.GetChild(0).GetChild(1).gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(coin, new Vector2(0, -3)));
        Assert.Equal(new Vector3(5, -5), coin.transform.position);
        Assert.Equal(-3, coin.GetComponent<Rigidbody2D>().velocity.x, 4);
        Assert.Equal(0, coin.GetComponent<Rigidbody2D>().velocity.y, 4);
        // The receiving collider is expected to be off after 24 frames and on again by frame 26.
        var exit = portals.GetChild(1).GetChild(1).GetComponent<BoxCollider2D>();
        Frames(24);
        Assert.False(exit.enabled);
        Frames(2);
        Assert.True(exit.enabled);
    }

    [Fact]
    public void AGravityPlatformGivesTheCoinItsGravityAndFlipsItsOwn()
    {
        Load("Level", () => {
            var platform = Make("GravityPlatform", Tilting().transform, components: new[] { typeof(AddStripes), typeof(ChangeGravity) });
            platform.transform.localScale = new Vector3(0.1f, 0.1f, 1);
            platform.GetComponent<ChangeGravity>().coinGravity = -2;
            platform.GetComponent<ChangeGravity>().changeGravityOnTouch = true;
            Make("Coin", tag: "Player", components: typeof(Rigidbody2D));
        });
        Frames(1);
        var platform = GameObject.Find("GravityPlatform");
        var tilting = GameObject.Find("Platforms").GetComponent<PlatformTilting>();
        // Before any contact the first stripe points at 0. After one contact the coin's
        // gravityScale is the coinGravity of −2, tilting.gravity is set, and the stripes turn to
        // 180.
        Assert.Equal(0, GameObject.Find("GravityPlatformStripes").transform.GetChild(0).eulerAngles.z);
        platform.SendMessage("OnCollisionEnter2D", new Collision2D(GameObject.Find("Coin")));
        Frames(1);
        Assert.Equal(-2, GameObject.Find("Coin").GetComponent<Rigidbody2D>().gravityScale);
        Assert.True(tilting.gravity);
        Assert.Equal(180, GameObject.Find("GravityPlatformStripes").transform.GetChild(0).eulerAngles.z);
        // A second contact flips both values, with no frame in between: the coin gets +2 and
        // tilting.gravity is cleared.
        platform.SendMessage("OnCollisionEnter2D", new Collision2D(GameObject.Find("Coin")));
        Assert.Equal(2, GameObject.Find("Coin").GetComponent<Rigidbody2D>().gravityScale);
        Assert.False(tilting.gravity);
    }
}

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

    // Two platforms of 2 x 0.2 units at y 0 and -3, the coin on the first.
    static void Tower()
    {
        var platforms = Tilting(true).transform;
        for (int i = 0; i < 2; i++) {
            var platform = Make("Platform" + i, platforms, components: new[] { typeof(Rigidbody2D), typeof(SpriteRenderer) });
            platform.GetComponent<SpriteRenderer>().sprite = new Sprite("Platform", new Vector2(20, 2));
            platform.transform.localScale = new Vector3(0.1f, 0.1f, 1);
            platform.transform.position = new Vector3(0, -3 * i);
        }
        Make("Coin", tag: "Player", components: new[] { typeof(Rigidbody2D), typeof(SpriteRenderer) }).transform.position = new Vector3(0, 0.3f);
        Make("Canvas", components: typeof(ScoreCount));
    }

    [Fact]
    public void TheArrowsTurnTheActivePlatformAndItEasesBackUntilTheCoinFallsPast()
    {
        Load("Level", Tower);
        Input.keysHeld.Add(KeyCode.LeftArrow);
        Frames(10);
        Assert.Equal(18, Body("Platform0").rotation, 3);
        Input.keysHeld.Clear();
        Frames(10);
        Assert.Equal(18 * System.Math.Pow(0.98, 10), Body("Platform0").rotation, 3);
        Input.keysHeld.Add(KeyCode.RightArrow);
        Frames(10);
        Assert.Equal(18 * System.Math.Pow(0.98, 10) - 18, Body("Platform0").rotation, 3);
        Assert.Equal(0, Body("Platform1").rotation);

        var tilting = GameObject.Find("Platforms").GetComponent<PlatformTilting>();
        GameObject.Find("Coin").transform.position = new Vector3(0, -1.5f);
        Frames(1);
        Assert.Equal("Platform1", tilting.platform.name);
        // With gravity turned the coin rises past it, back to the one above.
        tilting.gravity = true;
        Frames(1);
        Assert.Equal("Platform0", tilting.platform.name);
    }

    [Fact]
    public void OnADesktopRReloadsAndWFinishes_OnAPhoneTheTiltTurns()
    {
        Load("Level", Tower);
        var tilting = GameObject.Find("Platforms").GetComponent<PlatformTilting>();
        Input.keysHeld.Add(KeyCode.W);
        Frames(1);
        Assert.True(GameObject.Find("Canvas").GetComponent<ScoreCount>().finishTouch);
        Input.keysHeld.Add(KeyCode.R);
        Frames(1);
        Assert.False(tilting);

        Load("Level", Tower);
        SystemInfo.deviceType = DeviceType.Handheld;
        Input.acceleration = new Vector3(0.5f, 0);
        Frames(300);
        Assert.Equal(-45, Body("Platform0").rotation, 1);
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
        Frames(24);
        Assert.Equal(30, Body("Platform").rotation);
        Frames(40);
        Assert.Equal(0, Body("Platform").rotation, 2);

        Body("Platform").MoveRotation(30);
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
        Assert.Equal(1 + System.Math.Sin(0.2), platform.position.x, 4);
        Assert.Equal(2 + 0.5 * System.Math.Sin(0.4), platform.position.y, 4);
        var heights = new List<float>();
        for (int i = 0; i < 60; i++) {
            Frames(1);
            heights.Add(platform.position.y);
        }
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
        Assert.Equal(new Vector3(1, 2), platform.transform.position);
        platform.SendMessage("OnCollisionStay2D", new Collision2D(platform));
        Assert.Equal(1 + System.Math.Sin(0.02), platform.transform.position.x, 4);

        Load("Level", () => {
            var moving = Moving();
            moving.localRotation = true;
            moving.ymoveRange = 0;
            moving.transform.eulerAngles = new Vector3(0, 0, 90);
        });
        Frames(10);
        Assert.Equal(1, GameObject.Find("Platform").transform.position.x, 4);
        Assert.Equal(2 + System.Math.Sin(0.2), GameObject.Find("Platform").transform.position.y, 4);
    }
}

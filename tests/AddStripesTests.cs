/*
 * Checks the arrows that AddStripes lays over a gravity platform, and the coin sprites behind
 * them. Each test builds a small level through Helper.Load and steps frames. It then reads the
 * objects under GravityPlatformStripes by child index, so the order in which the arrows are
 * created is part of what is checked.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Helper;

public class AddStripesTests
{
    [Fact]
    public void TheCoinSpritesAreNamedByTheirIndex()
    {
        // LoadAll returns one sprite for each PNG in Resources/Coins, forty here. Load names each
        // sprite by its file, so coin 7 is named "7".
        Assert.Equal(40, Resources.LoadAll<Sprite>("Coins").Length);
        Assert.Equal("7", Resources.Load<Sprite>("Coins/7").name);
    }

    [Fact]
    public void AGravityPlatformLaysArrowsThatPointDownForAGravityNotBelowTheCoins()
    {
        Load("Level", () => {
            var platforms = Make("Platforms", tag: "Platforms");
            var platform = Make("GravityPlatform", platforms.transform, components: new[] { typeof(AddStripes), typeof(ChangeGravity) });
            platform.transform.localScale = new Vector3(0.1f, 0.1f, 1);
            platform.GetComponent<ChangeGravity>().coinGravity = 1;
            Make("Coin", tag: "Player", components: typeof(Rigidbody2D));
        });
        Frames(1);
        var stripes = GameObject.Find("GravityPlatformStripes").transform;
        // At a local scale of 0.1 the platform is expected to get six arrows. Each is a copy named
        // ArrowUp(Clone), turned to 180 degrees for coinGravity 1.
        Assert.Equal(6, stripes.childCount);
        Assert.All(Enumerable.Range(0, 6).Select(stripes.GetChild), s => {
            Assert.Equal("ArrowUp(Clone)", s.name);
            Assert.Equal(180, s.eulerAngles.z);
        });
    }

    [Fact]
    public void ATurnedGravityPlatformKeepsItsCentreArrowAndItsPairsAlongItsAxis()
    {
        Load("Level", () => {
            var other = Make("OtherPlatforms", tag: "OtherPlatforms");
            var platform = Make("GravityPlatform", other.transform, components: new[] { typeof(AddStripes), typeof(ChangeGravity), typeof(Rigidbody2D), typeof(RotatingPlatform) });
            platform.transform.position = new Vector3(1, 2);
            platform.transform.localScale = new Vector3(0.1f, 0.1f, 1);
            platform.GetComponent<RotatingPlatform>().speed = 90;
            Make("Coin", tag: "Player", components: typeof(Rigidbody2D));
        });
        Frames(10);
        var platform = GameObject.Find("GravityPlatform").transform;
        var stripes = GameObject.Find("GravityPlatformStripes").transform;
        Assert.Equal(18, platform.eulerAngles.z, 3);
        // A RotatingPlatform is expected to get seven arrows, one more than a still platform.
        // Child 0 sits on the centre, and children 2k−1 and 2k sit 0.266·k units to either side
        // along the turned x axis. They follow the 18 degrees that speed 90 gives over ten frames.
        Assert.Equal(7, stripes.childCount);
        Vector2 centre = platform.position, axis = platform.rotation * new Vector3(1, 0);
        Assert.Equal(0, (centre - (Vector2)stripes.GetChild(0).position).magnitude, 4);
        for (int pair = 1; pair <= 3; pair++) {
            Assert.Equal(0, (centre + axis * (0.266f * pair) - (Vector2)stripes.GetChild(2 * pair - 1).position).magnitude, 4);
            Assert.Equal(0, (centre - axis * (0.266f * pair) - (Vector2)stripes.GetChild(2 * pair).position).magnitude, 4);
        }
    }
}

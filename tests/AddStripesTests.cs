using System.Linq;
using UnityEngine;
using Xunit;
using static Helper;

public class AddStripesTests
{
    [Fact]
    public void TheCoinSpritesAreNamedByTheirIndex()
    {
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
        Assert.Equal(6, stripes.childCount);
        Assert.All(Enumerable.Range(0, 6).Select(stripes.GetChild), s => {
            Assert.Equal("ArrowUp(Clone)", s.name);
            Assert.Equal(180, s.eulerAngles.z);
        });
    }
}

/*
 * Covers what ScoreCount records in a level and the objects that act on the coin: ground, red and
 * finish contacts, leaving the screen, the random and the chosen coin, the camera, resize-coin
 * platforms and the piggy bank. Level builds the shared scene: a canvas holding ScoreCount at time
 * 3, seven sounds, and the coin. The other builders add to that scene. Contacts are not simulated;
 * instead the tests call OnCollisionEnter2D, OnTriggerEnter2D or OnBecameInvisible through
 * SendMessage. They then read ScoreCount's fields, the sounds' isPlaying and pitch, and
 * PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Helper;

public class LevelTests
{
    // The canvas (its button at child 0, the level number "3" at child 4), the sounds and the coin.
    static void Level()
    {
        var canvas = Make("Canvas", tag: "Canvas", components: typeof(ScoreCount)).transform;
        canvas.GetComponent<ScoreCount>().time = 3;
        Make("Music", canvas, components: typeof(Button));
        // Labels 1 to 3 fill children 1 to 3, so the Level text holding "3" lands at child 4.
        for (int i = 1; i < 4; i++)
            Make("Label" + i, canvas);
        Make("Level", canvas, components: typeof(Text)).GetComponent<Text>().text = "3";
        Sounds(Make("Sounds").transform, 7);
        Make("Coin", tag: "Player", components: new[] { typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(Rigidbody2D), typeof(PlayerTouch) });
    }

    static void Sounds(Transform parent, int count)
    {
        for (int i = 0; i < count; i++)
            Make("Sound" + i, parent, components: typeof(AudioSource)).GetComponent<AudioSource>().clip = new AudioClip(0.2f * (i + 1));
    }

    static ScoreCount Score => GameObject.Find("Canvas").GetComponent<ScoreCount>();
    static GameObject Coin => GameObject.Find("Coin");
    /// <summary>
    /// Sounds are picked by child index, so in the first test index 3 is the ground sound and index
    /// 4 the red one.
    /// </summary>
    static AudioSource Sound(string sounds, int i) => GameObject.Find(sounds).transform.GetChild(i).GetComponent<AudioSource>();
    /// <summary>
    /// Touch sends OnCollisionEnter2D to o with a Collision2D naming other, so each call is one
    /// contact.
    /// </summary>
    static void Touch(GameObject o, GameObject other) => o.SendMessage("OnCollisionEnter2D", new Collision2D(other));

    [Fact]
    public void TheGroundCountsDownRedLosesAFinishWins_EachWithItsSound()
    {
        Load("Level", Level);
        Frames(1);
        // A ground contact sets groundTouch and plays sound 3. The red contact then sets time to
        // −10, plays sound 4 and leaves sound 0 silent.
        Touch(Coin, Make("Ground", tag: "Ground"));
        Assert.True(Score.groundTouch);
        Assert.True(Sound("Sounds", 3).isPlaying);
        Touch(Coin, Make("Red", tag: "Red", components: typeof(BoxCollider2D)));
        Assert.Equal(-10, Score.time);
        Assert.True(Sound("Sounds", 4).isPlaying);
        Assert.False(Sound("Sounds", 0).isPlaying);

        // A fresh scene is loaded so the finish is checked without the earlier red contact. The
        // finish arrives as a trigger carrying its Collider2D.
        Load("Level", Level);
        Frames(1);
        Coin.SendMessage("OnTriggerEnter2D", Make("Finish", tag: "Finish", components: typeof(BoxCollider2D)).GetComponent<Collider2D>());
        Assert.True(Score.finishTouch);
    }

    [Fact]
    public void LeavingTheScreenLosesOnlyBeforeAFinish()
    {
        Load("Level", Level);
        Frames(1);
        // Leaving the screen before a finish sets time to −10. With finishTouch already true, the
        // time keeps its starting value of 3.
        Coin.SendMessage("OnBecameInvisible", null);
        Assert.Equal(-10, Score.time);

        Load("Level", Level);
        Frames(1);
        Score.finishTouch = true;
        Coin.SendMessage("OnBecameInvisible", null);
        Assert.Equal(3, Score.time);
    }

    [Fact]
    public void ARandomCoinIsCoinZeroOrAnUnlockedOne_SomeCoinsGetTheirOwnCollider()
    {
        Load("Level", () => {
            // RandomCoin 1 asks for a random coin, and keys "3" and "8" exist. Forty reloads are
            // expected to show exactly coins 0, 3 and 8 and no other.
            PlayerPrefs.SetInt("RandomCoin", 1);
            PlayerPrefs.SetInt("3", 0);
            PlayerPrefs.SetInt("8", 0);
            Level();
        });
        var seen = new HashSet<string>();
        for (int i = 0; i < 40; i++) {
            // Each reload builds the level again and draws the coin anew.
            SceneManager.LoadScene("Level");
            Frames(1);
            seen.Add(Coin.GetComponent<SpriteRenderer>().sprite.name);
        }
        Assert.Equal(new[] { "0", "3", "8" }, seen.OrderBy(s => s));

        // currentCoin picks the coin. Coin 21 is expected with a polygon collider, 35 with a box
        // collider, and 20 with the circle collider that Level adds to every coin.
        foreach (var (coin, collider) in new[] { (21, typeof(PolygonCollider2D)), (35, typeof(BoxCollider2D)), (20, typeof(CircleCollider2D)) }) {
            Load("Level", () => {
                PlayerPrefs.SetInt("currentCoin", coin);
                Level();
            });
            Frames(1);
            Assert.Equal(coin.ToString(), Coin.GetComponent<SpriteRenderer>().sprite.name);
            // IsType needs the exact type, so for coins 21 and 35 the first Collider2D found must
            // no longer be the circle.
            Assert.IsType(collider, Coin.GetComponent<Collider2D>());
        }
    }

    [Fact]
    public void TheCameraMovesDownATwentiethOfTheGapBelowItsBand()
    {
        Load("Level", () => {
            var camera = Make("Main Camera", components: typeof(CameraFollowCoin));
            camera.transform.position = new Vector3(3, 0, -10);
            camera.GetComponent<CameraFollowCoin>().downViewSpace = 1;
            Make("Ground", tag: "Ground").transform.position = new Vector3(0, -20);
            Make("Coin").transform.position = new Vector3(0, -5);
        });
        // The coin at −5 is 5 units below the camera. Less downViewSpace 1, the gap is 4, and a
        // twentieth of that is the −0.2 expected after one frame. The same frame is expected to
        // move x from 3 to 0 and z from −10 to −2.
        Frames(1);
        Assert.Equal(new Vector3(0, -0.2f, -2), GameObject.Find("Main Camera").transform.position);
    }

    static void ResizeCoinLevel(float size)
    {
        Level();
        Make("Platforms", tag: "Platforms");
        // The platform sits under OtherPlatforms and has AddStripes. newCoinSize comes from the
        // caller, afterTouchNewCoinSize is 1, and newSizeOnTouch lets a second touch swap the
        // sizes.
        var platform = Make("ResizeCoinPlatform", Make("OtherPlatforms", tag: "OtherPlatforms").transform, components: new[] { typeof(AddStripes), typeof(ResizeCoin) }).GetComponent<ResizeCoin>();
        platform.transform.localScale = new Vector3(0.1f, 0.1f, 1);
        platform.newCoinSize = size;
        platform.afterTouchNewCoinSize = 1;
        platform.newSizeOnTouch = true;
    }

    [Fact]
    public void AResizeCoinPlatformSizesTheCoinAndTunesItsSound_ThenSwapsSizes()
    {
        Load("Level", () => ResizeCoinLevel(0.5f));
        Frames(1);
        var platform = GameObject.Find("ResizeCoinPlatform");
        // After the first touch the coin's scale is 0.5 and sound 0's pitch is 1.85. After the
        // second touch the scale is 1, from afterTouchNewCoinSize, and the pitch is 0.85.
        Touch(platform, Coin);
        Assert.Equal(0.5f, Coin.transform.localScale.x);
        Assert.Equal(1.85f, Sound("Sounds", 0).pitch, 4);
        Touch(platform, Coin);
        Assert.Equal(1f, Coin.transform.localScale.x);
        Assert.Equal(0.85f, Sound("Sounds", 0).pitch, 4);
    }

    [Fact]
    public void AResizeCoinPlatformShowsPlusMinusOrEqualsAgainstTheCoin()
    {
        // Each newCoinSize picks one marker for all seven children of the platform: 2 gives Plus,
        // 0.5 gives Minus and 1 gives Equals. Unlike the gravity stripes, these markers are the
        // platform's own children.
        foreach (var (size, marker) in new[] { (2f, "Plus(Clone)"), (0.5f, "Minus(Clone)"), (1f, "Equals(Clone)") }) {
            Load("Level", () => ResizeCoinLevel(size));
            Frames(1);
            var platform = GameObject.Find("ResizeCoinPlatform").transform;
            Assert.Equal(7, platform.childCount);
            Assert.All(Enumerable.Range(0, 7), i => Assert.Equal(marker, platform.GetChild(i).name));
        }
    }

    static void PiggyLevel()
    {
        Level();
        // The scene is World3 with SelectedWorld set to "World". In each pass only one of World4
        // and Levels is registered, and the Next button is expected to load whichever of the two
        // exists.
        PlayerPrefs.SetString("SelectedWorld", "World");
        Make("Main Camera", tag: "MainCamera", components: typeof(Camera));
        Make("Platforms");
        Make("OtherPlatforms");
        var bank = Make("PiggyBank").transform;
        Make("Piggy", bank, components: typeof(Piggy));
        Sounds(Make("PiggySounds", bank).transform, 3);
        var unlock = Make("UnlockCoin", bank, components: new[] { typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(Rigidbody2D) });
        // The coin waiting in the bank shows sprite 7, and PlayerPrefs key "7" is expected once
        // the bank has played out.
        unlock.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Coins/7");
        bank.position = new Vector3(0, -5);
        var panel = Make("Panel", Make("CongratulationsEmpty").transform);
        Make("Text", panel.transform);
        Make("Next", panel.transform, components: typeof(Button));
        panel.SetActive(false);
    }

    [Fact]
    public void ThePiggyBankPlaysItsSoundsInTurnUnlocksItsCoinAndNextLoadsTheNextLevel()
    {
        foreach (var next in new[] { "World4", "Levels" }) {
            Load("World3", PiggyLevel);
            Engine.scenes[next] = () => { };
            Frames(1);
            // Touching the Piggy with the coin sets finishTouch, turns off the coin's collider and
            // starts PiggySounds 0 at once.
            Touch(GameObject.Find("Piggy"), Coin);
            Assert.True(Score.finishTouch);
            Assert.False(Coin.GetComponent<Collider2D>().enabled);
            Assert.True(Sound("PiggySounds", 0).isPlaying);
            // The sounds follow in turn: sound 1 plays by frame 11, sound 2 is still silent at
            // frame 25, and sound 2 plays by frame 31.
            Frames(11);
            Assert.True(Sound("PiggySounds", 1).isPlaying);
            Frames(14);
            Assert.False(Sound("PiggySounds", 2).isPlaying);
            Frames(6);
            Assert.True(Sound("PiggySounds", 2).isPlaying);
            var panel = GameObject.Find("CongratulationsEmpty").transform.GetChild(0);
            // Two hundred frames later the congratulations panel is active and coin 7 is saved.
            // Pressing Next must then load the registered scene.
            Frames(200);
            Assert.True(panel.gameObject.activeSelf);
            Assert.True(PlayerPrefs.HasKey("7"));
            panel.GetChild(1).GetComponent<Button>().onClick.Invoke();
            Assert.Equal(next, SceneManager.GetActiveScene().name);
        }
    }
}

/*
 * Drives the RandomGift scene. Gift builds the canvas with a won panel and a retry panel, a coin,
 * and any number of slots. The tests then check the randomGifts counter and playDate in
 * PlayerPrefs, the range of sprites each slot draws, what catching a drawn coin saves, and the ad
 * popups behind the retry button. Panels, buttons and popups are reached by child index, so the
 * order in which Gift creates them sets which index is which.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Helper;

public class GiftTests
{
    // The canvas with the won panel at child 1 and the retry panel at child 2, each with a text and
    // two buttons; the dots, the coin, and the slots asked for, named by their digit.
    static GameObject[] Gift(int slots)
    {
        var canvas = Make("Canvas", tag: "Canvas", components: typeof(RandomGift)).transform;
        Make("Title", canvas);
        // i runs over 1 and 2, so the panels land at canvas children 1 and 2, after Title at 0.
        // Inside each panel, Text is child 0, Button is child 1 and MenuButton is child 2.
        for (int i = 1; i < 3; i++) {
            var panel = Make("Panel" + i, canvas);
            Make("Text", panel.transform, components: typeof(Text));
            Make("Button", panel.transform, components: typeof(Button));
            Make("MenuButton", panel.transform, components: typeof(Button));
            panel.SetActive(false);
        }
        Make("Dots");
        Make("Coin", tag: "Player", components: new[] { typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(PlayerTouch) });
        // Names repeat with i % 6, so 3600 slots give 600 objects for each of Slot0 to Slot5.
        return Enumerable.Range(0, slots).Select(i => Make("Slot" + i % 6, components: new[] { typeof(RandomGiftCoin), typeof(SpriteRenderer), typeof(BoxCollider2D) })).ToArray();
    }

    static Transform Canvas => GameObject.Find("Canvas").transform;
    static void Click(Transform button) => button.GetComponent<Button>().onClick.Invoke();

    [Fact]
    public void AReadyGiftStampsThePlayDate_ElseTheGiftsCountDownToZero_TheButtonsLoadTheMenu()
    {
        // Each case is (giftReady, randomGifts, randomGifts expected after one frame). A ready
        // gift keeps the count at 2 and writes playDate. An unready one takes 2 down to 1. A count
        // of 0 stays at 0 and no date is written.
        foreach (var (ready, gifts, left) in new[] { (1, 2, 2), (0, 2, 1), (0, 0, 0) }) {
            Load("RandomGift", () => {
                PlayerPrefs.SetInt("giftReady", ready);
                PlayerPrefs.SetInt("randomGifts", gifts);
                Gift(0);
            });
            Frames(1);
            Assert.Equal(left, PlayerPrefs.GetInt("randomGifts"));
            Assert.Equal(ready == 1, PlayerPrefs.GetString("playDate") != "");
        }
        // Menu is registered only after the loop because Load clears Engine.scenes and keeps just
        // the scene it loads. Both clicks below need Menu to exist.
        Engine.scenes["Menu"] = () => { };
        Click(Canvas.GetChild(1).GetChild(1));
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        SceneManager.LoadScene("RandomGift");
        Frames(1);
        // RandomGift is still registered, so it can be reloaded after the won panel's Button was
        // pressed. The retry panel's MenuButton is then pressed in a fresh scene.
        Click(Canvas.GetChild(2).GetChild(2));
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void EachSlotDrawsInItsRange()
    {
        GameObject[] slots = null;
        Load("RandomGift", () => slots = Gift(6 * 600));
        Frames(1);
        // Groups the slots by name, sorts them from Slot0 to Slot5, and takes the highest sprite
        // number each drew. Over 600 draws the expected maxima 39, 25, 12, 12, 25, 39 show the
        // outer slots reaching the last coin and the two middle slots capped lowest.
        var highest = slots.GroupBy(s => s.name).OrderBy(g => g.Key).Select(g => g.Max(s => int.Parse(s.GetComponent<SpriteRenderer>().sprite.name)));
        Assert.Equal(new[] { 39, 25, 12, 12, 25, 39 }, highest);
    }

    [Fact]
    public void ACaughtCoinIsSavedOnceAndFliesToItsPlaceThenTheWonPanelShows()
    {
        GameObject[] slots = null;
        Load("RandomGift", () => slots = Gift(1));
        Frames(1);
        string drawn = slots[0].GetComponent<SpriteRenderer>().sprite.name;
        // The catch is sent again after DeleteAll to show that it saves only once: the second
        // message leaves the drawn coin's key unset.
        slots[0].SendMessage("OnTriggerEnter2D", null);
        Assert.True(PlayerPrefs.HasKey(drawn));
        Assert.False(GameObject.Find("Dots"));
        PlayerPrefs.DeleteAll();
        slots[0].SendMessage("OnTriggerEnter2D", null);
        Assert.False(PlayerPrefs.HasKey(drawn));
        // The flight is expected to end on the 23rd frame. After 22 frames the won panel is still
        // hidden; one frame later the slot rests at (0, −2.3) and the panel shows.
        Frames(22);
        Assert.False(Canvas.GetChild(1).gameObject.activeSelf);
        Frames(1);
        Assert.Equal(new Vector3(0, -2.3f), slots[0].transform.position);
        Assert.True(Canvas.GetChild(1).gameObject.activeSelf);
    }

    // The coin leaves the screen: the retry panel opens, and its button tries again.
    static Transform Retry(ShowResult? result)
    {
        Load("RandomGift", () => Gift(0));
        Engine.scenes["Menu"] = () => { };
        Frames(1);
        GameObject.Find("Coin").SendMessage("OnBecameInvisible", null);
        Assert.False(GameObject.Find("Dots"));
        // ready is true only when a result is given, so Retry(null) means no ad can be shown.
        Advertisement.ready = result.HasValue;
        Advertisement.result = result;
        Click(Canvas.GetChild(2).GetChild(1));
        // A popup opened by the retry button is expected as canvas child 3. Its child 0 holds the
        // message text at index 0 and two buttons at 1 and 2. With no fourth child, null is
        // returned.
        return Canvas.childCount > 3 ? Canvas.GetChild(3).GetChild(0) : null;
    }

    [Fact]
    public void TryingAgainShowsTheAd_OnlyAFinishedOneReloads()
    {
        var panel = Retry(null);
        // Each case loads a fresh scene through Load, which resets the Advertisement fields before
        // Retry sets them again.
        Assert.StartsWith("You have connection problems!", panel.GetChild(0).GetComponent<Text>().text);

        panel = Retry(ShowResult.Failed);
        Assert.StartsWith("The ad couldn't load.", panel.GetChild(0).GetComponent<Text>().text);
        Click(panel.GetChild(1));
        // Button 1 on the failed popup leaves five canvas children, one more than Title, the two
        // panels and the popup.
        Assert.Equal(5, Canvas.childCount);

        panel = Retry(ShowResult.Skipped);
        Assert.StartsWith("Are you sure you want to skip this ad?", panel.GetChild(0).GetComponent<Text>().text);
        // On the skip question, button 2 also leaves five children, and button 1 then goes to
        // Menu.
        Click(panel.GetChild(2));
        Assert.Equal(5, Canvas.childCount);
        Click(panel.GetChild(1));
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);

        // A finished ad opens no popup and reloads RandomGift. Dots are back and the retry panel
        // is hidden again.
        Assert.Null(Retry(ShowResult.Finished));
        Assert.True(GameObject.Find("Dots"));
        Assert.False(Canvas.GetChild(2).gameObject.activeSelf);
    }
}

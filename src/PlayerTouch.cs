/*
 * Sets up the player coin's look and sounds and reports its contacts to the canvas's ScoreCount.
 * Start initializes Unity Ads and picks the sprite. Outside the "RandomGift" scene it uses the
 * saved "currentCoin", or a random unlocked coin when "RandomCoin" is set, and swaps the collider
 * shape for certain indices; in "RandomGift" it always uses coin 0. Collisions play a clip from a
 * child of the "Sounds" object, chosen by the other collider's tag, and set flags or time on
 * ScoreCount. Going off screen either sets time to -10 or, in "RandomGift", opens a retry panel
 * backed by a rewarded ad.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public class PlayerTouch : MonoBehaviour {

    string storeId = "YOUR_GAME_ID";
    string rewardedVideo = "rewardedVideo";
    bool testMode = true;
    Transform canvas;
    GameObject sounds;

    /// <summary>
    /// Blocks the teleporter and generic bounce sounds for 0.1 or 0.2 s after one plays, so rapid
    /// contacts don't stack them.
    /// </summary>
    bool CoinSoundDelayFlag;
    /// <summary>
    /// Set only by a lasting Red contact; after that, Red hits no longer play the sound or set
    /// time.
    /// </summary>
    bool loseFlag;
    
  
    
    private void Start() {
        Advertisement.Initialize(storeId, testMode);

        canvas = GameObject.FindWithTag("Canvas").transform;

        sounds = GameObject.Find("Sounds");

        if (SceneManager.GetActiveScene().name != "RandomGift") {
            if (PlayerPrefs.GetInt("RandomCoin") == 0) {
                transform.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Coins/" + PlayerPrefs.GetInt("currentCoin"));
            } else {
                // find all unlocked coins
                List<int> availableCoins = new List<int>();
                // Coin 0 is always included, so the list has an entry whenever the folder has
                // sprites. Any other index counts only once a PlayerPrefs key with that number
                // exists, which Piggy writes.
                for (int x = 0; x < Resources.LoadAll<Sprite>("Coins/").Length; x++) {
                    if (x == 0) {
                        availableCoins.Add(x);
                    } else if (PlayerPrefs.HasKey(x.ToString())) {
                        availableCoins.Add(x);
                    }
                }

                // The integer Range excludes its upper bound, so random is always a valid list
                // index.
                int random = Random.Range(0, availableCoins.Count);

                PlayerPrefs.SetInt("currentCoin", availableCoins[random]);
                transform.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Coins/" + availableCoins[random]);
            }
            // The listed indices get a PolygonCollider2D, which Unity fits to the sprite outline,
            // and 35 gets a box. Destroy takes effect at the end of the frame.
            switch (PlayerPrefs.GetInt("currentCoin")) {
                case 21:
                case 23:
                case 24:
                case 25:
                case 27:
                case 29:
                case 34:
                    Destroy(this.GetComponent<Collider2D>());
                    this.gameObject.AddComponent<PolygonCollider2D>();
                    break;
                case 35:
                    Destroy(this.GetComponent<Collider2D>());
                    this.gameObject.AddComponent<BoxCollider2D>();
                    break;
            }

        } else {
            transform.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Coins/0");
        }
    }

    private void OnBecameInvisible() {
        // The canvas may already be destroyed when the coin goes out of view during scene unload.
        if (canvas) {
            if (SceneManager.GetActiveScene().name != "RandomGift") {
                // Leaving view before the finish sets the same -10 time as touching Red.
                if (!canvas.GetComponent<ScoreCount>().finishTouch)
                    canvas.GetComponent<ScoreCount>().time = -10;
            } else if (SceneManager.GetActiveScene().name == "RandomGift") {
                GameObject.Find("Dots").SetActive(false);
                canvas.GetChild(2).gameObject.SetActive(true);
                canvas.GetChild(2).GetChild(1).GetComponent<Button>().onClick.AddListener(TryAgain);
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D col) {
        if (col.transform.tag == "Finish") {
            canvas.GetComponent<ScoreCount>().finishTouch = true;
        }
    }

    private void OnCollisionEnter2D(Collision2D col) {
        // Sounds children in use: 0 generic bounce, 1 teleporter, 3 ground, 4 Red, 5 Gravity, 6
        // Blue.
        if (col.transform.tag == "Ground") {
            sounds.transform.GetChild(3).GetComponent<AudioSource>().Play();
            canvas.GetComponent<ScoreCount>().groundTouch = true;
        }
        else if (col.collider.tag == "Red" && !loseFlag && !canvas.GetComponent<ScoreCount>().win) {
            sounds.transform.GetChild(4).GetComponent<AudioSource>().Play();
            canvas.GetComponent<ScoreCount>().time = -10;
        }
        else if (col.collider.tag == "Blue") {
            sounds.transform.GetChild(6).GetComponent<AudioSource>().Play();
        }
        else if (col.collider.tag == "Gravity") {
            sounds.transform.GetChild(5).GetComponent<AudioSource>().Play();
        }
        else if (!CoinSoundDelayFlag && col.collider.tag == "Teleporter") {
            CoinSoundDelayFlag = true;
            sounds.transform.GetChild(1).GetComponent<AudioSource>().Play();
            Invoke("CoinSoundDelay", 0.1f);
        }
        else if (!CoinSoundDelayFlag) {
            CoinSoundDelayFlag = true;
            sounds.transform.GetChild(0).GetComponent<AudioSource>().Play();
            
            // The lockout is 0.2 s on ResizablePlatformImage or when the coin uses a polygon
            // collider, and 0.1 s otherwise.
            if (col.collider.name != "ResizablePlatformImage" && GetComponent<Collider2D>().GetType() != typeof(PolygonCollider2D)) {
                Invoke("CoinSoundDelay", 0.1f);
            }
            else {
                Invoke("CoinSoundDelay", 0.2f);
            }
        }
    }

    private void OnCollisionStay2D(Collision2D col) {
        // Catches Red contact that persists and sets loseFlag, so time is set here only once.
        if (col.transform.tag == "Red" && !loseFlag && !canvas.GetComponent<ScoreCount>().win) {
            canvas.GetComponent<ScoreCount>().time = -10;
            loseFlag = true;
        }
    }

    void CoinSoundDelay() {
        CoinSoundDelayFlag = false;
    }

    private void TryAgain() {
        // Without a ready ad, a connection warning appears instead, and the same button can be
        // pressed again.
        if (Advertisement.IsReady(rewardedVideo)) {
            var options = new ShowOptions { resultCallback = TryAgainAdResult };
            Advertisement.Show(rewardedVideo, options);
        } else {
            GameObject warning = Instantiate(Resources.Load<GameObject>("WhiteTextPanel"), GameObject.FindWithTag("Canvas").transform);
            warning.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "You have connection problems!\nGo fix your Internet and try again";
        }
    }

    void TryAgainAdResult(ShowResult result) {
        // A finished ad reloads the scene. A skip asks again, with one button to the menu and one
        // to retry. A failure offers a retry.
        if (result == ShowResult.Finished) {
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        } else if (result == ShowResult.Skipped) {
            GameObject win = Instantiate(Resources.Load<GameObject>("WarningPanel"), GameObject.FindWithTag("Canvas").transform);
            win.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "Are you sure you want to skip this ad? You won't get any rewards.";
            win.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(delegate { SceneManager.LoadScene("Menu"); });
            win.transform.GetChild(0).GetChild(2).GetComponent<Button>().onClick.AddListener(TryAgain);
        } else if (result == ShowResult.Failed) {
            GameObject win = Instantiate(Resources.Load<GameObject>("WarningPanel"), GameObject.FindWithTag("Canvas").transform);
            win.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "The ad couldn't load. You won't get any rewards. Do you want to try replaying the ad?";
            win.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(TryAgain);
        }
    }
}

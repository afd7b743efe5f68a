/*
 * Plays the end-of-level reward sequence once an object named "Coin" hits this one. The collision
 * freezes the coin and starts a chain of Invoke calls, each timed by the previous clip's length:
 * first sound, then the second sound while the parent bobs, then the third sound. After that the
 * parent's child 2 is released, pushed right, and frozen two seconds later as the platforms and
 * sounds are hidden. FixedUpdate then flies that child toward the screen, records it in
 * PlayerPrefs and wires the congratulations button to the next level. Parent child 1 must hold the
 * three audio sources and child 2 the rewarded object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class Piggy : MonoBehaviour {

    /// <summary>
    /// Set on the first qualifying collision, so the sequence starts only once even if the coin
    /// touches again.
    /// </summary>
    bool collisionFlag;

    /// <summary>
    /// Mutes the music object's first audio source for this level, and unmutes it when the canvas's
    /// first button is clicked while the "music" pref is 0.
    /// </summary>
    private void Start() {
        
        if (GameObject.Find("MusicEmpty(Clone)")) {
            GameObject.Find("MusicEmpty(Clone)").transform.GetChild(0).GetComponent<AudioSource>().mute = true;
        }

        GameObject.FindWithTag("Canvas").transform.GetChild(0).GetComponent<Button>().onClick.AddListener(delegate {
            if (GameObject.Find("MusicEmpty(Clone)") && PlayerPrefs.GetInt("music") == 0) {
                GameObject.Find("MusicEmpty(Clone)").transform.GetChild(0).GetComponent<AudioSource>().mute = false;
            }
        });
       
    }

    /// <summary>
    /// Set by End; while it is true, each physics step moves child 2 up to 0.1 units toward x 0,
    /// 0.6 below the camera's y, and turns it up to 3° toward upright.
    /// </summary>
    bool translateCoinFlag;

    private void FixedUpdate() {

        if (translateCoinFlag) {
            transform.parent.GetChild(2).position = Vector2.MoveTowards(transform.parent.GetChild(2).position, new Vector2(0, -0.6f + Camera.main.transform.position.y), 0.1f);
            transform.parent.GetChild(2).rotation = Quaternion.RotateTowards(transform.parent.GetChild(2).rotation, Quaternion.identity, 3);

            // Grows 0.07 per step until the x scale reaches 4; from 1 that takes 43 steps and ends
            // near 4.01.
            if (transform.parent.GetChild(2).transform.localScale.x < 4) {
                transform.parent.GetChild(2).localScale += new Vector3(0.07f, 0.07f);
            }

            // The 0.01 margin below the target lets the check pass once MoveTowards arrives, and
            // clearing the flag makes this block run once.
            if (transform.parent.GetChild(2).position.y >= -0.61 + Camera.main.transform.position.y) {
                translateCoinFlag = false;
                // The key is the sprite's name; PlayerTouch counts coin index x as unlocked when a
                // key named x exists.
                PlayerPrefs.SetInt(transform.parent.GetChild(2).GetComponent<SpriteRenderer>().sprite.name, 0);

                GameObject.Find("CongratulationsEmpty").transform.GetChild(0).gameObject.SetActive(true);
                GameObject.Find("CongratulationsEmpty").transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(delegate {
                    // The next scene is SelectedWorld followed by the level number in canvas child
                    // 4 plus one, so text "3" tries the name ending in "4". If that can't load,
                    // "Levels" opens instead. Both paths add one to adPerLevelCount.
                    if (Application.CanStreamedLevelBeLoaded(PlayerPrefs.GetString("SelectedWorld") + (int.Parse(GameObject.FindWithTag("Canvas").transform.GetChild(4).GetComponent<Text>().text) + 1).ToString())) {
                        PlayerPrefs.SetInt("adPerLevelCount", PlayerPrefs.GetInt("adPerLevelCount") + 1);
                        SceneManager.LoadScene(PlayerPrefs.GetString("SelectedWorld") + (int.Parse(GameObject.FindWithTag("Canvas").transform.GetChild(4).GetComponent<Text>().text) + 1).ToString());
                    }
                    else {
                        PlayerPrefs.SetInt("adPerLevelCount", PlayerPrefs.GetInt("adPerLevelCount") + 1);
                        SceneManager.LoadScene("Levels");
                    }
                    if (PlayerPrefs.GetInt("music") == 0 && GameObject.Find("MusicEmpty(Clone)")) {
                        GameObject.Find("MusicEmpty(Clone)").transform.GetChild(0).GetComponent<AudioSource>().mute = false;
                    }

                });
            }
        }
    }

    private void OnCollisionEnter2D(Collision2D col) {
        if (col.transform.name == "Coin" && !collisionFlag) {
            collisionFlag = true;
            GameObject.Find("Canvas").GetComponent<ScoreCount>().finishTouch = true;
            col.transform.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezePositionY | RigidbodyConstraints2D.FreezeRotation;

            col.transform.GetComponent<Collider2D>().enabled = false;

            transform.parent.GetChild(1).GetChild(0).GetComponent<AudioSource>().Play();
            // Delaying by the clip length makes the next step start when this sound ends.
            Invoke("PlayCoinShake", transform.parent.GetChild(1).GetChild(0).GetComponent<AudioSource>().clip.length);
        }
    }

    void PlayCoinShake() {
        transform.parent.GetChild(1).GetChild(1).GetComponent<AudioSource>().Play();
        ShakeDown();
        Invoke("PlayFart", transform.parent.GetChild(1).GetChild(1).GetComponent<AudioSource>().clip.length);
    }

    /// <summary>
    /// ShakeDown and ShakeUp schedule each other every 0.15 s, moving the parent 0.03 units, until
    /// the CancelInvoke in PlayFart stops the loop.
    /// </summary>
    void ShakeDown() {
        transform.parent.position -= new Vector3(0, 0.03f);
        Invoke("ShakeUp", 0.15f);
    }
    void ShakeUp() {
        transform.parent.position += new Vector3(0, 0.03f);
        Invoke("ShakeDown", 0.15f);
    }

    void PlayFart() {
        CancelInvoke();
        transform.parent.GetChild(1).GetChild(2).GetComponent<AudioSource>().Play();
        Invoke("EarnCoin", transform.parent.GetChild(1).GetChild(2).GetComponent<AudioSource>().clip.length - 0.7f);
    }

    void EarnCoin() {
        // Enabling the collider and removing constraints lets physics move child 2; the push comes
        // 0.1 s later, and End freezes it again after 2 s.
        transform.parent.GetChild(2).GetComponent<CircleCollider2D>().enabled = true;
        transform.parent.GetChild(2).GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;

        Invoke("AddForce", 0.1f);
        Invoke("End", 2);
    }
    void AddForce() {
        transform.parent.GetChild(2).GetComponent<Rigidbody2D>().AddForce(Vector2.right * 25f);
    }

    void End() {
        transform.parent.GetChild(2).GetComponent<CircleCollider2D>().enabled = false;
        transform.parent.GetChild(2).GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezePositionY | RigidbodyConstraints2D.FreezeRotation;
        GameObject.Find("Platforms").SetActive(false);
        GameObject.Find("OtherPlatforms").SetActive(false);
        GameObject.Find("Sounds").SetActive(false);

        translateCoinFlag = true;
    }

}

using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Sits on the Canvas and decides the level from what PlayerTouch and Piggy report: a finish wins
/// it, a time below 0 loses it and reloads the scene, and once the coin has touched the ground the
/// time the scene gives counts down.
/// </summary>
public class ScoreCount : MonoBehaviour {

    public bool finishTouch;
    public bool groundTouch;
    public float time;
    public bool win;

    private void Update() {
        if (!win) {
            if (finishTouch) {
                win = true;
            } else if (time < 0) {
                SceneManager.LoadScene(SceneManager.GetActiveScene().name);
            } else if (groundTouch) {
                time -= Time.deltaTime;
            }
        }
    }
}

/*
 * Tilts one platform at a time under the player and hands control between the platforms that are
 * children of this object. Start gives every child a nail prefab and a RestoreRotation component,
 * and makes the first child current. Each FixedUpdate finds the current platform's rotated corners
 * and moves to the next child in sibling order once the player has left it (the previous child in
 * gravity mode). It also moves back to an earlier platform (a later one in gravity mode) that the
 * player is over again. It then rotates the current platform by keyboard on desktop, or by
 * accelerometer or screen halves on devices, and eases it back to its rest angle when there is no
 * input.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlatformTilting : MonoBehaviour {

    /// <summary>
    /// True on desktop, where the arrow keys and the R and W keys replace device input.
    /// </summary>
    bool test;

    /// <summary>
    /// Flips platform handover: when set, the player moves toward lower sibling indices and leaves
    /// a platform by rising above its top corners.
    /// </summary>
    public bool gravity;
    float platformAngle;
    float tiltSpeed = 2.7f;
    public Transform platform;
    float touchTiltSpeed = 1;
    private Vector2 center;
    private Vector2 rightDown;
    private Vector2 leftDown;
    private Vector2 rightUp;
    private Vector2 leftUp;
    int previousPlatformIndex = -1;
    /// <summary>
    /// Index of the current platform among the children; the Next and Previous methods keep it in
    /// step with platform.
    /// </summary>
    int nextPlatform;
    /// <summary>
    /// Rest angle the platform eases back to when there is no input; it is reread whenever the
    /// current platform changes.
    /// </summary>
    public float originalPlatformRotation;
    float coinAngularDrag = 0.05f;
    bool phoneTilting;

    float tiltAngle = 90;

    GameObject player;

    private void Start() {

        if (SystemInfo.deviceType == DeviceType.Desktop) {
            test = true;
        }

        player = GameObject.FindWithTag("Player");

        platform = transform.GetChild(0);


        for (int i = 0; i < transform.childCount; i++) {
            // The nail is placed 0.3 units toward negative z from the platform and parented to it,
            // so it turns with the platform.
            GameObject nail = Instantiate(Resources.Load<GameObject>("Stripes/Nail"), transform.GetChild(i).position + new Vector3(0, 0, -0.3f), transform.GetChild(i).rotation);
            nail.transform.parent = transform.GetChild(i);
            transform.GetChild(i).gameObject.AddComponent<RestoreRotation>();
        }

        player.GetComponent<Rigidbody2D>().angularDrag = coinAngularDrag;


        originalPlatformRotation = platform.GetComponent<Rigidbody2D>().rotation;

        // A "rotate" pref of 0 selects accelerometer tilting; any other value selects touch
        // halves.
        if (PlayerPrefs.GetInt("rotate") == 0) {
            phoneTilting = true;
        } else {
            phoneTilting = false;
        }
    }

    private void FixedUpdate() {
        platformAngle = platform.eulerAngles.z;

        // All four corners use extents.x for both axes, so the platform is treated as a square
        // whose side is its width before being rotated by platformAngle.
        rightDown = new Vector2(platform.GetComponent<SpriteRenderer>().bounds.extents.x, -platform.GetComponent<SpriteRenderer>().bounds.extents.x);
        leftDown = new Vector2(-platform.GetComponent<SpriteRenderer>().bounds.extents.x, -platform.GetComponent<SpriteRenderer>().bounds.extents.x);
        rightUp = new Vector2(platform.GetComponent<SpriteRenderer>().bounds.extents.x, platform.GetComponent<SpriteRenderer>().bounds.extents.x);
        leftUp = new Vector2(-platform.GetComponent<SpriteRenderer>().bounds.extents.x, platform.GetComponent<SpriteRenderer>().bounds.extents.x);
        center = platform.transform.position;

        // Rotates each corner offset by the platform's z angle and adds the platform's position,
        // which gives world corners.
        Vector2 rd = ByRotationMatrix(rightDown, platformAngle) + center;
        Vector2 ld = ByRotationMatrix(leftDown, platformAngle) + center;
        Vector2 ru = ByRotationMatrix(rightUp, platformAngle) + center;
        Vector2 lu = ByRotationMatrix(leftUp, platformAngle) + center;

        if (!gravity) {
            // Because && binds tighter than ||, the player counts as having left when it is fully
            // right of the platform, fully left of it, or below both bottom corners.
            if (player.transform.position.x - player.transform.GetComponent<SpriteRenderer>().bounds.extents.x > center.x + platform.GetComponent<SpriteRenderer>().bounds.extents.x ||
                player.transform.position.x + player.transform.GetComponent<SpriteRenderer>().bounds.extents.x < center.x - platform.GetComponent<SpriteRenderer>().bounds.extents.x ||
                player.transform.position.y < rd.y && player.transform.position.y < ld.y) {

                // Recorded so NextPlatform keeps the rest angle when clamping leaves the platform
                // unchanged.
                previousPlatformIndex = platform.GetSiblingIndex();

                NextPlatform();
            }
            // Scans earlier children from the nearest down to the first. The loop does not stop at
            // a match, so the lowest matching index is current when it ends.
            if (platform.GetSiblingIndex() != 0)
                for (int i = platform.GetSiblingIndex() - 1; i >= 0; i--) {
                    if (player.transform.position.x < transform.GetChild(i).transform.position.x + transform.GetChild(i).GetComponent<SpriteRenderer>().bounds.extents.x)
                        if (player.transform.position.x > transform.GetChild(i).transform.position.x - transform.GetChild(i).GetComponent<SpriteRenderer>().bounds.extents.x)
                            if (player.transform.position.y > transform.GetChild(i).transform.position.y) {

                                PreviousPlatform(i);
                            }
                }
        } else {
            if (player.transform.position.x - player.transform.GetComponent<SpriteRenderer>().bounds.extents.x > center.x + platform.GetComponent<SpriteRenderer>().bounds.extents.x ||
                player.transform.position.x + player.transform.GetComponent<SpriteRenderer>().bounds.extents.x < center.x - platform.GetComponent<SpriteRenderer>().bounds.extents.x ||
                player.transform.position.y > ru.y && player.transform.position.y > lu.y) {

                previousPlatformIndex = platform.GetSiblingIndex();

                GNextPlatform();
            }
            // Mirror of the scan above: it checks later children the player is below, and the
            // highest matching index ends up current.
            if (platform.GetSiblingIndex() != transform.childCount - 1)
                for (int i = platform.GetSiblingIndex() + 1; i < transform.childCount; i++) {
                    if (player.transform.position.x < transform.GetChild(i).transform.position.x + transform.GetChild(i).GetComponent<SpriteRenderer>().bounds.extents.x)
                        if (player.transform.position.x > transform.GetChild(i).transform.position.x - transform.GetChild(i).GetComponent<SpriteRenderer>().bounds.extents.x)
                            if (player.transform.position.y < transform.GetChild(i).transform.position.y) {

                                GPreviousPlatform(i);
                            }
                }
        }

        if (test) {

            if (Input.GetKey(KeyCode.LeftArrow)) {
                // The target is always 90° beyond the current rotation, so holding the key keeps
                // the platform turning. Each step it moves touchTiltSpeed*deltaTime of that gap,
                // about 1.8° at a 0.02 s step.
                platform.GetComponent<Rigidbody2D>().MoveRotation(Mathf.Lerp(platform.GetComponent<Rigidbody2D>().rotation, tiltAngle + platform.GetComponent<Rigidbody2D>().rotation, touchTiltSpeed * Time.deltaTime));
            } else if (Input.GetKey(KeyCode.RightArrow)) {
                platform.GetComponent<Rigidbody2D>().MoveRotation(Mathf.Lerp(platform.GetComponent<Rigidbody2D>().rotation, -tiltAngle + platform.GetComponent<Rigidbody2D>().rotation, touchTiltSpeed * Time.deltaTime));
            } else {
                // In FixedUpdate, Time.deltaTime is the fixed step, so with no key the platform
                // closes about 2% of the gap to its rest angle per 0.02 s step.
                platform.GetComponent<Rigidbody2D>().MoveRotation(Mathf.Lerp(platform.GetComponent<Rigidbody2D>().rotation, originalPlatformRotation, Time.deltaTime));
            }

            if (Input.GetKey(KeyCode.R)) {
                SceneManager.LoadScene(SceneManager.GetActiveScene().name);
            }

            if (Input.GetKey(KeyCode.W)) {
                GameObject.Find("Canvas").GetComponent<ScoreCount>().finishTouch = true;
            }

        } else {
            if (phoneTilting) {
                // Acceleration x is near 0 when the device is level. A value of 0.5 gives a target
                // 45° clockwise from rest, and each step closes 2.7·deltaTime of the gap.
                platform.GetComponent<Rigidbody2D>().MoveRotation(Mathf.Lerp(platform.GetComponent<Rigidbody2D>().rotation, -Input.acceleration.x * tiltAngle + originalPlatformRotation, tiltSpeed * Time.deltaTime));
            } else {
                if (Input.touchCount != 0) {
                    // Each touch applies its own step, so two touches on one half turn twice as
                    // fast and one on each half roughly cancel. A touch exactly on the middle line
                    // does nothing.
                    foreach (var touch in Input.touches) {
                        if (touch.position.x < Screen.width / 2) {
                            platform.GetComponent<Rigidbody2D>().MoveRotation(Mathf.Lerp(platform.GetComponent<Rigidbody2D>().rotation, tiltAngle + platform.GetComponent<Rigidbody2D>().rotation, touchTiltSpeed * Time.deltaTime));
                        } else if (touch.position.x > Screen.width / 2) {
                            platform.GetComponent<Rigidbody2D>().MoveRotation(Mathf.Lerp(platform.GetComponent<Rigidbody2D>().rotation, -tiltAngle + platform.GetComponent<Rigidbody2D>().rotation, touchTiltSpeed * Time.deltaTime));
                        }
                    }
                } else {
                    platform.GetComponent<Rigidbody2D>().MoveRotation(Mathf.Lerp(platform.GetComponent<Rigidbody2D>().rotation, originalPlatformRotation, Time.deltaTime));
                }
            }
        }
    }

    /// <summary>
    /// Clamped at the last child. When already there, platform stays the same, and the index check
    /// keeps the old rest angle.
    /// </summary>
    public void NextPlatform() {
        if (nextPlatform < transform.childCount - 1)
            nextPlatform++;

        platform = transform.GetChild(nextPlatform);
        if (previousPlatformIndex != platform.GetSiblingIndex()) {
            originalPlatformRotation = platform.GetComponent<Rigidbody2D>().rotation;
        }
    }

    /// <summary>
    /// Also sets nextPlatform, so the next forward handover continues from i.
    /// </summary>
    void PreviousPlatform(int i) {
        platform = transform.GetChild(i);
        nextPlatform = i;
        originalPlatformRotation = platform.GetComponent<Rigidbody2D>().rotation;
    }

    public void GNextPlatform() {
        if (nextPlatform > 0)
            nextPlatform--;

        platform = transform.GetChild(nextPlatform);
        if (previousPlatformIndex != platform.GetSiblingIndex()) {
            originalPlatformRotation = platform.GetComponent<Rigidbody2D>().rotation;
        }
    }

    void GPreviousPlatform(int i) {
        platform = transform.GetChild(i);
        nextPlatform = i;
        originalPlatformRotation = platform.GetComponent<Rigidbody2D>().rotation;
    }

    // MATRIX
    Vector2 ByRotationMatrix(Vector2 position, float angle) {
        Vector2 rotatePosition;
        float xPosition = position.x;
        float yPosition = position.y;
        // Counterclockwise 2D rotation of the offset; (1, 0) at 90° becomes about (0, 1).
        rotatePosition.x = (xPosition * Mathf.Cos(angle * Mathf.Deg2Rad) - yPosition * Mathf.Sin(angle * Mathf.Deg2Rad));
        rotatePosition.y = (xPosition * Mathf.Sin(angle * Mathf.Deg2Rad) + yPosition * Mathf.Cos(angle * Mathf.Deg2Rad));
        return rotatePosition;
    }
}

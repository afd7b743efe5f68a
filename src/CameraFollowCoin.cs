/*
 * Moves the camera vertically after the coin, easing by a fraction of the gap each frame once the
 * coin leaves a band around the view centre.
 */
using UnityEngine;

public class CameraFollowCoin : MonoBehaviour
{
    public float downViewSpace;
    public float upViewSpace = 4;
    float groundPositionY;
    GameObject coin;

    private float ScrollingDownSpeed = 20f;
    private float ScrollingUpSpeed = 5f;

    void Start()
    {
        coin = GameObject.Find("Coin");
        groundPositionY = GameObject.FindWithTag("Ground").transform.position.y;
    }

    void Update()
    {
        if (groundPositionY != -4.975f)
        {
            // Scrolling down also needs the camera at least 4.85 above the ground. Each frame it
            // moves 1/20 of the overshoot, so a 2-unit overshoot moves it 0.1.
            if ((coin.transform.position.y < transform.position.y - downViewSpace) && (transform.position.y - groundPositionY >= 4.85f))
            {
                transform.position = new Vector3(0, transform.position.y + ((coin.transform.position.y - transform.position.y + downViewSpace) / ScrollingDownSpeed), -2);
            }
            else if (coin.transform.position.y > transform.position.y + upViewSpace)
            {
                transform.position = new Vector3(0, transform.position.y + ((coin.transform.position.y - transform.position.y - upViewSpace) / ScrollingUpSpeed), -2);

            }
        }
    }
}

/*
 * When the coin touches this platform, sets the coin's gravity scale, tells the Platforms object's
 * PlatformTilting whether gravity is reversed, and can flip its own gravity for the next touch.
 */
using UnityEngine;

public class ChangeGravity : MonoBehaviour
{
    GameObject platforms;
    public int coinGravity;
    public bool changeGravityOnTouch;

    private void Start()
    {
        platforms = GameObject.FindWithTag("Platforms");
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        if (col.transform.tag == "Player")
        {
            col.transform.GetComponent<Rigidbody2D>().gravityScale = coinGravity;

            if (coinGravity < 0)
            {
                platforms.GetComponent<PlatformTilting>().gravity = true;
            }
            else
            {
                platforms.GetComponent<PlatformTilting>().gravity = false;
            }

            if (changeGravityOnTouch)
            {
                // Flipped after being applied, so the next touch reverses it; the markers are
                // rebuilt to show the new direction.
                coinGravity *= -1;
                transform.GetComponent<AddStripes>().Gravity();
            }
        }
    }
}

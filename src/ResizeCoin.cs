/*
 * Shrinks or grows the player to newCoinSize when the player touches this coin, and sets the pitch
 * of the first child of "Sounds" from the new size. With newSizeOnTouch set, it also swaps the two
 * sizes so each touch toggles between them. It then calls ResizeCoin on AddStripes for every child
 * named with "ResizeCoinPlatform" under the "Platforms" and "OtherPlatforms" objects. Start must
 * find those objects first.
 */
using UnityEngine;

public class ResizeCoin : MonoBehaviour
{
    public float newCoinSize;
    public bool newSizeOnTouch;
    public float afterTouchNewCoinSize;
    private Transform coinSound;
    private float temp;
    private GameObject platforms;
    private GameObject otherPlatforms;

    private void Start()
    {
        platforms = GameObject.FindWithTag("Platforms");
        otherPlatforms = GameObject.FindWithTag("OtherPlatforms");
        coinSound = GameObject.Find("Sounds").transform.GetChild(0);
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        // If the colliding object already has this x scale, nothing happens: no pitch change, no
        // size swap and no platform update.
        if (col.transform.localScale.x != newCoinSize)
        {
            if (col.transform.tag == "Player")
            {
                col.transform.localScale = new Vector2(newCoinSize, newCoinSize);
                // Smaller sizes give a higher pitch: a scale of 0.5 gives 1/0.5 - 0.15 = 1.85, and
                // a scale of 1 gives 0.85.
                coinSound.GetComponent<AudioSource>().pitch = 1 / col.transform.localScale.x - 0.15f;

                // The swap happens after this touch's size is applied, so the next touch uses the
                // other size.
                if (newSizeOnTouch)
                {
                    temp = newCoinSize;
                    newCoinSize = afterTouchNewCoinSize;
                    afterTouchNewCoinSize = temp;
                }

                for (int i = 0; i < platforms.transform.childCount; i++)
                {
                    if (platforms.transform.GetChild(i).name.Contains("ResizeCoinPlatform"))
                    {
                        platforms.transform.GetChild(i).GetComponent<AddStripes>().ResizeCoin();
                    }
                }

                for (int i = 0; i < otherPlatforms.transform.childCount; i++)
                {
                    if (otherPlatforms.transform.GetChild(i).name.Contains("ResizeCoinPlatform"))
                    {
                        otherPlatforms.transform.GetChild(i).GetComponent<AddStripes>().ResizeCoin();
                    }
                }
            }
        }
    }
}

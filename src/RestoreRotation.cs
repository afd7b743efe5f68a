/*
 * Returns this platform's Rigidbody2D to the rotation it had at Start. This starts only after it
 * has been tilted away and then left alone for half a second. While the PlatformTilting on
 * "Platforms" points at this transform, the delay keeps resetting. After the delay, each physics
 * step lerps a tenth-per-second share of the way back.
 */
using UnityEngine;

public class RestoreRotation : MonoBehaviour
{
    private float originalPlatformRotation;
    private float delay = 0.5f;
    private GameObject platforms;
    private bool flag;

    void Start() 
    {
        originalPlatformRotation = GetComponent<Rigidbody2D>().rotation;
        platforms = GameObject.FindWithTag("Platforms");
    }

    private void FixedUpdate()
    {
        if (GetComponent<Rigidbody2D>().rotation != originalPlatformRotation)
        {
            // While this platform is the one being tilted, the countdown stays full, so restoring
            // waits until tilting moves elsewhere.
            if (transform == platforms.GetComponent<PlatformTilting>().platform)
            {
                delay = 0.5f;
            }
            else
            {
                delay -= Time.fixedDeltaTime;

                // The delay is not reset once the rotation matches again, so a later tilt is
                // restored without waiting.
                if (delay <= 0)
                {
                    GetComponent<Rigidbody2D>().MoveRotation(Mathf.Lerp(
                        GetComponent<Rigidbody2D>().rotation,
                        originalPlatformRotation, Time.deltaTime * 10f));
                }
            }
        }
    }
}

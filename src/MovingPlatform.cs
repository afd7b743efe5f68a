/*
 * Drives a Rigidbody2D along a sine wave on each axis around its starting position. It moves every
 * physics step or, when touchRelated is set, only while something stays in contact. With
 * localRotation the offset is turned by the platform's current z angle, so the path follows its
 * tilt. Movement begins once the level has run for startMovingTime seconds. Each time the vertical
 * phase nears its peak, motion and time freeze until StopMoving, invoked after waitAtTopTime
 * seconds, clears the pause flag.
 */
using UnityEngine;

public class MovingPlatform : MonoBehaviour
{
    public float startMovingTime;
    public float waitAtTopTime;

    public float xspeed;
    public float xmoveRange;
    public float xStartPoint;
    public float yspeed;
    public float ymoveRange;
    public float yStartPoint;

    public int xdirection = 1;
    public int ydirection = 1;

    /// <summary>
    /// Phase clock. It only advances on steps where the platform actually moves, so pauses and
    /// steps without contact delay the wave rather than skip part of it.
    /// </summary>
    float time;
    bool firstTime;
    public bool touchRelated;
    public bool localRotation;

    /// <summary>
    /// Centre of both waves, taken at Start; every offset is measured from here.
    /// </summary>
    Vector2 originalPosition;

    /// <summary>
    /// True while paused at the top; set when the pause is scheduled and cleared by StopMoving.
    /// </summary>
    private bool stopMoving;

    void Start()
    {
        originalPosition = transform.position;

        if (!firstTime)
        {
            if (!localRotation)
            {
                // Offset per axis is direction * sin(time * speed + asin(startPoint)) * range. The
                // start point sets the phase at time 0 and must lie in [-1, 1], since Mathf.Asin
                // gives NaN outside it. For example, a yStartPoint of 0.5 with a ymoveRange of 2
                // starts the platform 1 unit above its origin.
                GetComponent<Rigidbody2D>().MovePosition(new Vector2(
                    originalPosition.x + xdirection * (Mathf.Sin(time * xspeed + Mathf.Asin(xStartPoint))) * xmoveRange,
                    originalPosition.y + ydirection * (Mathf.Sin(time * yspeed + Mathf.Asin(yStartPoint))) * ymoveRange));

                time += Time.deltaTime;

                firstTime = true;
            }
            else
            {
                Vector2 pos1 = new Vector2(
                    originalPosition.x + xdirection * (Mathf.Sin(time * xspeed + Mathf.Asin(xStartPoint))) * xmoveRange,
                    originalPosition.y + ydirection * (Mathf.Sin(time * yspeed + Mathf.Asin(yStartPoint))) * ymoveRange);

                // The offset from the origin is rotated and then added back, so the wave runs
                // along the platform's own axes.
                GetComponent<Rigidbody2D>().MovePosition(new Vector2(
                    ByRotationMatrix(pos1 - originalPosition, transform.eulerAngles.z).x + originalPosition.x,
                    ByRotationMatrix(pos1 - originalPosition, transform.eulerAngles.z).y + originalPosition.y));

                time += Time.deltaTime;

            }
        }
    }
    private void FixedUpdate()
    {
        if (!touchRelated && Time.timeSinceLevelLoad >= startMovingTime)
        {
            if (!localRotation)
            {
                if (!stopMoving)
                {
                    GetComponent<Rigidbody2D>().MovePosition(new Vector2(
                        originalPosition.x + xdirection * (Mathf.Sin(time * xspeed + Mathf.Asin(xStartPoint))) * xmoveRange,
                        originalPosition.y + ydirection * (Mathf.Sin(time * yspeed + Mathf.Asin(yStartPoint))) * ymoveRange));

                    // Inside FixedUpdate, Time.deltaTime returns the fixed step, so time grows by
                    // one physics step per move.
                    time += Time.deltaTime;
                }
                // Sine above 0.9998 means the vertical phase is within about 0.02 radians of its
                // peak. The flag guard keeps this to one Invoke per pause.
                if (Mathf.Sin(time * yspeed + Mathf.Asin(yStartPoint)) > 0.9998f && !stopMoving)
                {
                    Invoke("StopMoving", waitAtTopTime);
                    stopMoving = true;
                }
            }
            else
            {
                if (!stopMoving)
                {
                    Vector2 pos1 = new Vector2(
                    originalPosition.x + xdirection * (Mathf.Sin(time * xspeed + Mathf.Asin(xStartPoint))) * xmoveRange,
                    originalPosition.y + ydirection * (Mathf.Sin(time * yspeed + Mathf.Asin(yStartPoint))) * ymoveRange);

                    GetComponent<Rigidbody2D>().MovePosition(new Vector2(
                        ByRotationMatrix(pos1 - originalPosition, transform.eulerAngles.z).x + originalPosition.x,
                        ByRotationMatrix(pos1 - originalPosition, transform.eulerAngles.z).y + originalPosition.y));

                    time += Time.deltaTime;
                }
                if (Mathf.Sin(time * yspeed + Mathf.Asin(yStartPoint)) > 0.9998f && !stopMoving)
                {
                    Invoke("StopMoving", waitAtTopTime);
                    stopMoving = true;
                }

            }
        }
    }
    private void OnCollisionStay2D(Collision2D col)
    {
        // Same motion as FixedUpdate, but this runs for each contact on each physics step, so the
        // wave only progresses while something touches the platform.
        if (touchRelated && Time.timeSinceLevelLoad >= startMovingTime)
        {
            if (!localRotation)
            {
                if (!stopMoving)
                {
                    GetComponent<Rigidbody2D>().MovePosition(new Vector2(
                        originalPosition.x + xdirection * (Mathf.Sin(time * xspeed + Mathf.Asin(xStartPoint))) * xmoveRange,
                        originalPosition.y + ydirection * (Mathf.Sin(time * yspeed + Mathf.Asin(yStartPoint))) * ymoveRange));
                    time += Time.deltaTime;
                }
                if (Mathf.Sin(time * yspeed + Mathf.Asin(yStartPoint)) > 0.9998f && !stopMoving)
                {
                    Invoke("StopMoving", waitAtTopTime);
                    stopMoving = true;
                }
            }
            else
            {
                if (!stopMoving)
                {
                    Vector2 pos1 = new Vector2(
                    originalPosition.x + xdirection * (Mathf.Sin(time * xspeed + Mathf.Asin(xStartPoint))) * xmoveRange,
                    originalPosition.y + ydirection * (Mathf.Sin(time * yspeed + Mathf.Asin(yStartPoint))) * ymoveRange);

                    GetComponent<Rigidbody2D>().MovePosition(new Vector2(
                        ByRotationMatrix(pos1 - originalPosition, transform.eulerAngles.z).x + originalPosition.x,
                        ByRotationMatrix(pos1 - originalPosition, transform.eulerAngles.z).y + originalPosition.y));

                    time += Time.deltaTime;
                }
                if (Mathf.Sin(time * yspeed + Mathf.Asin(yStartPoint)) > 0.9998f && !stopMoving)
                {
                    Invoke("StopMoving", waitAtTopTime);
                    stopMoving = true;
                }

            }
        }
    }

    /// <summary>
    /// Called through Invoke after waitAtTopTime; clearing the flag lets the next step move the
    /// platform again.
    /// </summary>
    void StopMoving()
    {
        stopMoving = false;
    }

    /// <summary>
    /// Same counterclockwise rotation by degrees as in AddStripes: (1, 0) at 90 degrees becomes
    /// about (0, 1).
    /// </summary>
    Vector2 ByRotationMatrix(Vector2 position, float angle)
    {
        Vector2 result;

        float x = position.x;
        float y = position.y;

        result.x = (x * Mathf.Cos(angle * Mathf.Deg2Rad)) - (y * Mathf.Sin(angle * Mathf.Deg2Rad));
        result.y = (x * Mathf.Sin(angle * Mathf.Deg2Rad)) + (y * Mathf.Cos(angle * Mathf.Deg2Rad));

        return result;
    }
}

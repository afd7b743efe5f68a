/*
 * Changes a platform's x scale step by step, shrinking toward shrinkLimit or growing toward
 * expandLimit. It tells AddStripes before each step. It runs every physics step, or only while the
 * player touches it when resizeOnTouch is set. With alternate set, reaching a limit reverses the
 * direction, so the platform keeps moving between the two limits. Nothing moves when shrink and
 * expand are both true or both false.
 */
using UnityEngine;

public class ResizePlatform : MonoBehaviour
{
    public bool shrink;
    public bool expand;
    public float shrinkSpeed;
    public float expandSpeed;
    public float shrinkLimit;
    public float expandLimit;
    public bool resizeOnTouch;
    public bool alternate;

    /// <summary>
    /// The checks run in this order: resizeOnTouch first, then the direction flags, then the limit
    /// for that direction.
    /// </summary>
    private void FixedUpdate()
    {
        if (!resizeOnTouch)
        {
            if (shrink && !expand)
            {
                // The limit is checked before the step, so the last step can take the scale past
                // shrinkLimit by up to one step's amount.
                if (transform.localScale.x >= shrinkLimit)
                {
                    GetComponent<AddStripes>().ResizePlatform();
                    // Each step is deltaTime times the speed; at a 0.02 s step and shrinkSpeed 2,
                    // the scale falls by 0.04.
                    transform.localScale -= new Vector3(Time.deltaTime * shrinkSpeed, 0f, 0f);

                    if (alternate)
                    {
                        // The 0.05 margin turns the platform around just before it reaches
                        // shrinkLimit. At the expand end, the turn happens only once the scale
                        // reaches or passes expandLimit.
                        if (transform.localScale.x <= shrinkLimit + 0.05f)
                        {
                            shrink = false;
                            expand = true;
                        }
                    }
                }
            }
            else if (expand && !shrink)
            {
                if (transform.localScale.x <= expandLimit)
                {
                    GetComponent<AddStripes>().ResizePlatform();
                    transform.localScale += new Vector3(Time.deltaTime * expandSpeed, 0f, 0f);

                    if (alternate)
                    {
                        if (transform.localScale.x >= expandLimit)
                        {
                            expand = false;
                            shrink = true;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same steps as FixedUpdate, but only while the player stays in contact, so resizing pauses
    /// when the player leaves.
    /// </summary>
    void OnCollisionStay2D(Collision2D col)
    {
        if (col.transform.tag == "Player" && resizeOnTouch)
        {
            if (shrink && !expand)
            {
                if (transform.localScale.x >= shrinkLimit)
                {
                    GetComponent<AddStripes>().ResizePlatform();
                    transform.localScale -= new Vector3(Time.deltaTime * shrinkSpeed, 0f, 0f);

                    if (alternate)
                    {
                        if (transform.localScale.x <= shrinkLimit + 0.05f)
                        {
                            shrink = false;
                            expand = true;
                        }
                    }
                }
            }
            else if (expand && !shrink)
            {
                if (transform.localScale.x <= expandLimit)
                {
                    GetComponent<AddStripes>().ResizePlatform();
                    transform.localScale += new Vector3(Time.deltaTime * expandSpeed, 0f, 0f);

                    if (alternate)
                    {
                        if (transform.localScale.x >= expandLimit)
                        {
                            expand = false;
                            shrink = true;
                        }
                    }
                }
            }
        }
    }
}

/*
 * Builds rows of marker sprites loaded from Resources across a platform to show what it does:
 * arrows for gravity platforms, paired arrows for resizable ones, and plus, minus or equals signs
 * for coin-resizing ones. Start picks the builders from the object's and its parent's names. Each
 * builder spaces pairs 0.266 units apart on either side of the centre along the platform's rotated
 * x axis, using ByRotationMatrix. Gravity markers live in a separate unparented container, so
 * Update moves them when the platform turns. ChangeGravity calls Gravity again to rebuild them
 * after flipping direction.
 */
using UnityEngine;

public class AddStripes : MonoBehaviour
{
    /// <summary>
    /// Z angle at Start; Update compares against it to decide whether the gravity markers need
    /// repositioning.
    /// </summary>
    float originalRotation;
    /// <summary>
    /// Object tagged Player; its gravity scale and x scale choose which way the arrows and signs
    /// face.
    /// </summary>
    GameObject coin;
    /// <summary>
    /// Holds the gravity markers. It is not parented to the platform, so the markers don't follow
    /// it on their own, and it is replaced on each Gravity call.
    /// </summary>
    GameObject empty;

    void Start()
    {
        originalRotation = transform.eulerAngles.z;
        coin = GameObject.FindWithTag("Player");
        if (transform.name.Contains("GravityPlatform"))
            Gravity();
        // Reads the parent's name, so this component expects the platform to have a parent.
        if (transform.parent.name.Contains("ResizablePlatform"))
            ResizePlatform();
        if (transform.name.Contains("ResizeCoinPlatform"))
            ResizeCoin();
    }

    // Update is called once per frame
    void Update()
    {
        // Pair index, matching the count used in Gravity so each pair returns to 0.266 * count
        // units out.
        int count = 1;
        if (transform.name.Contains("GravityPlatform"))
        {
            if (transform.eulerAngles.z != originalRotation)
            {
                // Children come in pairs (the +offset stripe, then the -offset stripe) as Gravity
                // creates them. With a centre arrow present, index 0 is that arrow, so the pairs
                // start at index 1.
                for (int i = empty.transform.childCount % 2; i < empty.transform.childCount; i += 2)
                {
                    // Only positions are rewritten; each marker keeps the rotation it was created
                    // with.
                    empty.transform.GetChild(i).transform.position = transform.position + new Vector3(ByRotationMatrix(new Vector2(0.266f * count, 0), transform.eulerAngles.z).x, ByRotationMatrix(new Vector2(0.266f * count, 0), transform.eulerAngles.z).y, -0.1f);
                    empty.transform.GetChild(i + 1).transform.position = transform.position - new Vector3(ByRotationMatrix(new Vector2(0.266f * count, 0), transform.eulerAngles.z).x, ByRotationMatrix(new Vector2(0.266f * count, 0), transform.eulerAngles.z).y, 0.1f);
                    count++;
                }
            }
        }
    }

    public void Gravity()
    {
        int count = 1;
        // One pair per 0.03 of world width beyond 0.01, rounded down: a width of 0.115 gives
        // floor(0.105 / 0.03) = 3 pairs. Below 0.04 the result is 0 or negative and no pairs are
        // made.
        int numberOfStripes = (int)Mathf.Floor((transform.lossyScale.x - 0.01f) / 0.03f);
        // Removing the previous container first keeps repeated calls from stacking old arrows on
        // top of new ones.
        Destroy(empty);
        empty = new GameObject();
        empty.name = transform.name + "Stripes";


        // The centre arrow is only made when the parent isn't tagged Platforms, which is what
        // makes the child count odd in Update.
        if (transform.parent.tag != "Platforms")
        {
            // Arrows are turned 180 degrees when this platform's gravity is at least the coin's
            // current gravity scale, and left unrotated otherwise.
            if (GetComponent<ChangeGravity>().coinGravity >= coin.GetComponent<Rigidbody2D>().gravityScale)
            {
                Instantiate(Resources.Load<GameObject>("Stripes/ArrowUp"), transform.position + new Vector3(0, 0, -0.1f), Quaternion.identity * Quaternion.Euler(0, 0, 180), empty.transform);

            }
            else
            {
                Instantiate(Resources.Load<GameObject>("Stripes/ArrowUp"), transform.position + new Vector3(0, 0, -0.1f), Quaternion.identity, empty.transform);
            }
        }
        // count runs from 1 to numberOfStripes, so the loop adds exactly numberOfStripes pairs.
        while (count - 1 < numberOfStripes)
        {
            if (GetComponent<ChangeGravity>().coinGravity >= coin.GetComponent<Rigidbody2D>().gravityScale)
            {
                // Both stripes end at a z offset of -0.1, in front of the platform: subtracting a
                // vector whose z is 0.1 gives the same depth as adding -0.1.
                Instantiate(Resources.Load<GameObject>("Stripes/ArrowUp"), transform.position + new Vector3(ByRotationMatrix(new Vector2(0.266f * count, 0), transform.eulerAngles.z).x, ByRotationMatrix(new Vector2(0.266f * count, 0), transform.eulerAngles.z).y, -0.1f), Quaternion.identity * Quaternion.Euler(0, 0, 180), empty.transform);
                Instantiate(Resources.Load<GameObject>("Stripes/ArrowUp"), transform.position - new Vector3(ByRotationMatrix(new Vector2(0.266f * count, 0), transform.eulerAngles.z).x, ByRotationMatrix(new Vector2(0.266f * count, 0), transform.eulerAngles.z).y, 0.1f), Quaternion.identity * Quaternion.Euler(0, 0, 180), empty.transform);

            }
            else
            {
                Instantiate(Resources.Load<GameObject>("Stripes/ArrowUp"), transform.position + new Vector3(ByRotationMatrix(new Vector2(0.266f * count, 0), transform.eulerAngles.z).x, ByRotationMatrix(new Vector2(0.266f * count, 0), transform.eulerAngles.z).y, -0.1f), Quaternion.identity, empty.transform);
                Instantiate(Resources.Load<GameObject>("Stripes/ArrowUp"), transform.position - new Vector3(ByRotationMatrix(new Vector2(0.266f * count, 0), transform.eulerAngles.z).x, ByRotationMatrix(new Vector2(0.266f * count, 0), transform.eulerAngles.z).y, 0.1f), Quaternion.identity, empty.transform);

            }
            count++;
        }
    }

    /// <summary>
    /// Rebuilds direction arrows for a resizable platform. Markers are made as siblings under the
    /// platform's parent, so each call first clears the previous ones from there.
    /// </summary>
    public void ResizePlatform()
    {
        int count = 1;
        // Same pair count as Gravity: floor((width - 0.01) / 0.03).
        int numberOfStripes = (int)Mathf.Floor((transform.lossyScale.x - 0.01f) / 0.03f);

        // Any sibling means old markers (or the nail) remain; the parent's child 0 is kept as the
        // platform itself.
        if (transform.parent.childCount > 1)
        {
            // Unity's Destroy takes effect at the end of the frame, so destroyed children still
            // occupy their indexes while this loop runs.
            for (int i = 1; i < transform.parent.transform.childCount; i++)
            {
                if (transform.parent.transform.GetChild(i).name != "Nail(Clone)")
                {
                    // At 0.011 wide or less nothing is destroyed here and, further down, no new
                    // markers are made.
                    if (transform.lossyScale.x > 0.011f)
                    {
                        Destroy(transform.parent.transform.GetChild(i).gameObject);
                        // BlackSquare markers that were moved under this platform are removed
                        // along with the siblings.
                        if (transform.childCount > 0)
                        {
                            for (int j = 0; j < transform.childCount; j++)
                            {
                                if (transform.GetChild(j).name == "BlackSquare(Clone)")
                                {
                                    Destroy(transform.GetChild(j).gameObject);
                                }
                            }
                        }
                        continue;
                    }
                }

                // Reached for a nail, or when the platform is too narrow. The parent's child at
                // index 1, if not a nail, is moved under this platform, which takes it out of the
                // parent's list and shifts the next child into index 1.
                if (transform.parent.GetChild(1).name != "Nail(Clone)")
                {
                    transform.parent.GetChild(1).parent = transform;

                }
            }
        }

        // The centre square is skipped when the grandparent is tagged Platforms.
        if (transform.parent.parent.tag != "Platforms")
        {
            if (transform.lossyScale.x > 0.011f)
            {
                GameObject stripes3 = Instantiate(Resources.Load<GameObject>("Stripes/BlackSquare"), transform.position + new Vector3(0, 0, -0.1f), transform.rotation);
                // Parented to the parent, alongside the arrows, so the next call's cleanup finds
                // it.
                stripes3.transform.parent = transform.parent;
            }
        }
        if (transform.lossyScale.x > 0.011f)
        {
            while (count - 1 < numberOfStripes)
            {
                // The shrink flag decides which arrow of the pair is flipped: when shrinking, the
                // one on the + side is turned 180 degrees; otherwise the one on the - side is.
                if (GetComponent<ResizePlatform>().shrink)
                {
                    // Markers take the platform's current rotation on top of any flip.
                    GameObject stripes = Instantiate(Resources.Load<GameObject>("Stripes/ArrowLeft"), transform.position + new Vector3(ByRotationMatrix(new Vector2(0.266f * count, 0), transform.eulerAngles.z).x, ByRotationMatrix(new Vector2(0.266f * count, 0), transform.eulerAngles.z).y, -0.1f), transform.rotation * Quaternion.Euler(0, 0, 180));
                    stripes.transform.parent = transform.parent;
                    GameObject stripes2 = Instantiate(Resources.Load<GameObject>("Stripes/ArrowLeft"), transform.position - new Vector3(ByRotationMatrix(new Vector2(0.266f * count, 0), transform.eulerAngles.z).x, ByRotationMatrix(new Vector2(0.266f * count, 0), transform.eulerAngles.z).y, 0.1f), transform.rotation);
                    stripes2.transform.parent = transform.parent;
                }
                else
                {
                    GameObject stripes = Instantiate(Resources.Load<GameObject>("Stripes/ArrowLeft"), transform.position + new Vector3(ByRotationMatrix(new Vector2(0.266f * count, 0), transform.eulerAngles.z).x, ByRotationMatrix(new Vector2(0.266f * count, 0), transform.eulerAngles.z).y, -0.1f), transform.rotation);
                    stripes.transform.parent = transform.parent;
                    GameObject stripes2 = Instantiate(Resources.Load<GameObject>("Stripes/ArrowLeft"), transform.position - new Vector3(ByRotationMatrix(new Vector2(0.266f * count, 0), transform.eulerAngles.z).x, ByRotationMatrix(new Vector2(0.266f * count, 0), transform.eulerAngles.z).y, 0.1f), transform.rotation * Quaternion.Euler(0, 0, 180));
                    stripes2.transform.parent = transform.parent;

                }
                count++;
            }
        }

    }

    /// <summary>
    /// Rebuilds plus, minus or equals signs for a coin-resizing platform. Unlike the other
    /// builders, it makes its markers children of this platform, so they move and turn with it
    /// without help.
    /// </summary>
    public void ResizeCoin()
    {
        int count = 1;
        int numberOfStripes = (int)Mathf.Floor((transform.lossyScale.x - 0.01f) / 0.03f);


        // Everything but a nail is cleared; because Destroy is deferred to the end of the frame,
        // indexes don't shift during the loop.
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).name != "Nail(Clone)")
            {
                Destroy(transform.GetChild(i).gameObject);
            }
        }

        if (transform.parent.tag != "Platforms")
        {
            // The sign compares the target coin size with the coin's current x scale. A
            // newCoinSize of 1.5 against a scale of 1 gives Plus, 0.5 gives Minus, and an exact
            // match gives Equals.
            if (GetComponent<ResizeCoin>().newCoinSize > coin.transform.localScale.x)
            {
                GameObject stripes4 = Instantiate(Resources.Load<GameObject>("Stripes/Plus"), transform.position + new Vector3(0, 0, -0.1f), transform.rotation);
                stripes4.transform.parent = transform;
            }
            else if (GetComponent<ResizeCoin>().newCoinSize < coin.transform.localScale.x)
            {
                GameObject stripes4 = Instantiate(Resources.Load<GameObject>("Stripes/Minus"), transform.position + new Vector3(0, 0, -0.1f), transform.rotation);
                stripes4.transform.parent = transform;
            }
            else
            {
                GameObject stripes4 = Instantiate(Resources.Load<GameObject>("Stripes/Equals"), transform.position + new Vector3(0, 0, -0.1f), transform.rotation);
                stripes4.transform.parent = transform;
            }
        }

        while (count - 1 < numberOfStripes)
        {
            // Plus pairs flip the marker on the + side; Minus and Equals pairs flip the one on the
            // - side.
            if (GetComponent<ResizeCoin>().newCoinSize > coin.transform.localScale.x)
            {
                GameObject stripes = Instantiate(Resources.Load<GameObject>("Stripes/Plus"), transform.position + new Vector3(ByRotationMatrix(new Vector2(0.266f * count, 0), transform.eulerAngles.z).x, ByRotationMatrix(new Vector2(0.266f * count, 0), transform.eulerAngles.z).y, -0.1f), transform.rotation * Quaternion.Euler(0, 0, 180));
                stripes.transform.parent = transform;
                GameObject stripes2 = Instantiate(Resources.Load<GameObject>("Stripes/Plus"), transform.position - new Vector3(ByRotationMatrix(new Vector2(0.266f * count, 0), transform.eulerAngles.z).x, ByRotationMatrix(new Vector2(0.266f * count, 0), transform.eulerAngles.z).y, 0.1f), transform.rotation);
                stripes2.transform.parent = transform;
            }
            else if (GetComponent<ResizeCoin>().newCoinSize < coin.transform.localScale.x)
            {
                GameObject stripes = Instantiate(Resources.Load<GameObject>("Stripes/Minus"), transform.position + new Vector3(ByRotationMatrix(new Vector2(0.266f * count, 0), transform.eulerAngles.z).x, ByRotationMatrix(new Vector2(0.266f * count, 0), transform.eulerAngles.z).y, -0.1f), transform.rotation);
                stripes.transform.parent = transform;
                GameObject stripes2 = Instantiate(Resources.Load<GameObject>("Stripes/Minus"), transform.position - new Vector3(ByRotationMatrix(new Vector2(0.266f * count, 0), transform.eulerAngles.z).x, ByRotationMatrix(new Vector2(0.266f * count, 0), transform.eulerAngles.z).y, 0.1f), transform.rotation * Quaternion.Euler(0, 0, 180));
                stripes2.transform.parent = transform;
            }
            else
            {
                GameObject stripes = Instantiate(Resources.Load<GameObject>("Stripes/Equals"), transform.position + new Vector3(ByRotationMatrix(new Vector2(0.266f * count, 0), transform.eulerAngles.z).x, ByRotationMatrix(new Vector2(0.266f * count, 0), transform.eulerAngles.z).y, -0.1f), transform.rotation);
                stripes.transform.parent = transform;
                GameObject stripes2 = Instantiate(Resources.Load<GameObject>("Stripes/Equals"), transform.position - new Vector3(ByRotationMatrix(new Vector2(0.266f * count, 0), transform.eulerAngles.z).x, ByRotationMatrix(new Vector2(0.266f * count, 0), transform.eulerAngles.z).y, 0.1f), transform.rotation * Quaternion.Euler(0, 0, 180));
                stripes2.transform.parent = transform;
            }
            count++;
        }
    }

    /// <summary>
    /// Rotates a 2D point counterclockwise about the origin by angle degrees. For example, (0.266,
    /// 0) at 90 degrees becomes about (0, 0.266), which puts the first marker pair above and below
    /// the centre of a vertical platform.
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

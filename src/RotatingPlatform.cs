/*
 * Spins the Rigidbody2D at speed degrees per second, offset from its starting z angle.
 */
using UnityEngine;

public class RotatingPlatform : MonoBehaviour
{
    float angle;

    public float speed;

    Vector3 originalRotation;

    void Start()
    {
        originalRotation = transform.eulerAngles;
    }

    private void FixedUpdate()
    {
        angle += Time.deltaTime * speed;

        GetComponent<Rigidbody2D>().MoveRotation(angle + originalRotation.z);
    }
}

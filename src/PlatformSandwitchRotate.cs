/*
 * Flips this object's z rotation back and forth between two fixed angles on a timer, first
 * switching off RestoreRotation, and if stopOnTouch is set, stops the flipping and hands rotation
 * back to RestoreRotation when the player touches it.
 */
using UnityEngine;

public class PlatformSandwitchRotate : MonoBehaviour {
	
	public float startTime, secondFlipDelay, firstFlipDelay, firstFlipRotation, secondFlipRotation;
	public bool stopOnTouch;

	void Start () {
		
		Invoke("DisableRestoreRotation", 0.1f);
		
	}

	private void DisableRestoreRotation () {

		GetComponent<RestoreRotation>().enabled = false;

		// startTime counts from here, so the first flip comes about 0.1 + startTime seconds after
		// Start.
		Invoke("FirstFlip", startTime);
		
	}
	
	private void FirstFlip () {
		
		transform.eulerAngles = new Vector3(0f, 0f, firstFlipRotation);
        // FirstFlip and SecondFlip schedule each other, making an endless cycle in which
        // secondFlipDelay is how long the first angle is held.
        Invoke("SecondFlip", secondFlipDelay);
		
	}
	
	private void SecondFlip () {
		
		transform.eulerAngles = new Vector3(0f, 0f, secondFlipRotation);
        Invoke("FirstFlip", firstFlipDelay);
		
	}

    //Чтобы платформа не переворачивалась при столкновении с игроком
    private void OnCollisionEnter2D (Collision2D col) {
        if (stopOnTouch) {
            if (col.transform.tag == "Player") {
                // With no argument, CancelInvoke drops every pending Invoke on this component, so
                // whichever flip is queued never runs.
                CancelInvoke();
                GetComponent<RestoreRotation>().enabled = true;
            }
        }
    }
	
}

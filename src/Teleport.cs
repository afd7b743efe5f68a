/*
 * Teleports a Player-tagged body that hits this collider with vertical relative speed above 0.5 to
 * the paired portal, keeping its speed. The flag and a 0.5 second Invoke block repeat teleports
 * until CollisionTime reverts them.
 */
using UnityEngine;


public class Teleport : MonoBehaviour {

	public bool collisionTimeFlag;
	private int otherPortal;

	void OnCollisionEnter2D(Collision2D col) {


		if (col.transform.tag == "Player") {
			if (!collisionTimeFlag) {
				if ((Mathf.Abs (col.relativeVelocity.y)) > 0.5f) {
					// Only grandparent children 0 and 1 are paired: index 0 targets 1, anything
					// else targets 0.
					if (transform.parent.GetSiblingIndex () == 0) {
						otherPortal = 1;
					} else {
						otherPortal = 0;
					}
					collisionTimeFlag = true;
					Invoke ("CollisionTime", 0.5f);
					// Stays off until CollisionTime, so the arriving player doesn't hit it while
					// leaving.
					transform.parent.parent.transform.GetChild (otherPortal).GetChild (1).GetComponent<BoxCollider2D> ().enabled = false;
					col.transform.position = new Vector2 (transform.parent.parent.transform.GetChild (otherPortal).GetChild (0).position.x, transform.parent.parent.transform.GetChild (otherPortal).GetChild (0).position.y);
					// Direction resets to the exit's up vector; a relative speed of 3 exits at 3.
					col.transform.GetComponent<Rigidbody2D> ().velocity = col.relativeVelocity.magnitude * transform.parent.parent.transform.GetChild (otherPortal).GetChild (0).up;
				}
			}
		}
	}

	/// <summary>
	/// Runs once, half a second after each teleport.
	/// </summary>
	void CollisionTime(){
		collisionTimeFlag = false;
		transform.parent.parent.transform.GetChild (otherPortal).GetChild (1).GetComponent<BoxCollider2D> ().enabled = true;
	}
		
}

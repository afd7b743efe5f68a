/*
 * Picks a random coin sprite from a range chosen by the digit in this object's name and shows it.
 * On the first trigger contact, it hides Dots and records the coin's key in PlayerPrefs. Each
 * physics step after that, it moves the coin toward (0, -2.3) and grows it, and it activates
 * canvas child 1 once the coin arrives.
 */
using UnityEngine;

public class RandomGiftCoin : MonoBehaviour {
	
	/// <summary>
	/// The top legendaryCoinCount indexes are left out of the ranges used by names containing 1 to
	/// 4.
	/// </summary>
	private int coinIndex, legendaryCoinCount = 14;
	private bool colFlag, translateCoinFlag, textFlag;
    private Transform canvas;
	
	void Start () {

        canvas = GameObject.Find("Canvas").transform;
		
		// The first matching digit wins, and a name with no digit leaves coinIndex at 0. With 40
		// sprites and an exclusive upper bound, 0 or 5 gives 0 to 39, 1 or 4 gives 0 to 25, and 2
		// or 3 gives 0 to 12, since (40 - 14) / 2 is 13.
		if (transform.name.Contains("0")) {
			
			coinIndex = Random.Range(0, Resources.LoadAll<Sprite>("Coins").Length);
			
		} else if (transform.name.Contains("1")) {
			
			coinIndex = Random.Range(0, Resources.LoadAll<Sprite>("Coins").Length - legendaryCoinCount);
			
		} else if (transform.name.Contains("2")) {
			
			coinIndex = Random.Range(0, (Resources.LoadAll<Sprite>("Coins").Length - legendaryCoinCount) / 2);
			
		} else if (transform.name.Contains("3")) {
			
			coinIndex = Random.Range(0, (Resources.LoadAll<Sprite>("Coins").Length - legendaryCoinCount) / 2);
			
		} else if (transform.name.Contains("4")) {
			
			coinIndex = Random.Range(0, Resources.LoadAll<Sprite>("Coins").Length - legendaryCoinCount);
			
		} else if (transform.name.Contains("5")) {
			
			coinIndex = Random.Range(0, Resources.LoadAll<Sprite>("Coins").Length);
			
		}
		
		// The sprite is loaded by the path Coins/<index>, so each sprite's name must be its index.
		GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Coins/" + coinIndex);
		
	}

    private void FixedUpdate () {

        if (translateCoinFlag) {

            // MoveTowards lands exactly on the target, which lets the equality check on y below
            // succeed.
            transform.position = Vector2.MoveTowards(transform.position, new Vector2(0f, -2.3f), 0.1f);

            if (transform.localScale.x < 3f) {

                transform.localScale += new Vector3(0.1f, 0.1f, 0f);

            } 

            // textFlag makes sure the canvas child is activated only once.
            if (transform.position.y == -2.3f && !textFlag) {

                textFlag = true;
                canvas.GetChild(1).gameObject.SetActive(true);

            }

        }

    }
	
	private void OnTriggerEnter2D () {

        if (!colFlag) {

            colFlag = true;
            GameObject.Find("Dots").SetActive(false);

            // Both branches start the movement; a missing key is created with the value 0, and an
            // existing key is left unchanged.
            if (!PlayerPrefs.HasKey(coinIndex.ToString())) {

            PlayerPrefs.SetInt(coinIndex.ToString(), 0);

            translateCoinFlag = true;

            } else {

                translateCoinFlag = true;

            }

        }

    }
	
}

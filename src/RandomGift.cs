/*
 * Sets up the gift screen: it removes a leftover music object, then either stamps the current time
 * as playDate when a gift is ready or uses up one stored random gift, and it wires two buttons
 * back to the Menu scene.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

public class RandomGift : MonoBehaviour {
	
	void Start () {
		
		if(GameObject.Find("MusicEmpty(Clone)")){
			
			Destroy(GameObject.Find("MusicEmpty(Clone)"));
			
		}
		
		if (PlayerPrefs.GetInt("giftReady") == 1) {
			
			PlayerPrefs.SetString("playDate", DateTime.Now.ToString());
			
		} else if (PlayerPrefs.GetInt("randomGifts") > 0) {
			
			// The count is lowered only while it is above zero, so it never goes negative here.
			PlayerPrefs.SetInt("randomGifts", PlayerPrefs.GetInt("randomGifts") - 1);
			
		}

        transform.GetChild(1).GetChild(1).GetComponent<Button>().onClick.AddListener(delegate () {
            SceneManager.LoadScene("Menu");
        });

        transform.GetChild(2).GetChild(2).GetComponent<Button>().onClick.AddListener(delegate () {
            SceneManager.LoadScene("Menu");
        });

    }
	
}

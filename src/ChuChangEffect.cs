/*
 * Switches a row of fourteen effect objects off all at once. When the equipped scene's model is
 * "colorMat", it switches them on one by one instead, 0.08 unscaled seconds apart, so the reveal
 * still runs while the game is paused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChuChangEffect : MonoBehaviour {
	public GameObject[] effectGuang;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void setGuangDisable() {
		for (int i = 0; i < 14; i++) {
			effectGuang [i].SetActive (false);
		}
	}

	public void setGuangEnable () {
		int cur_index = PlayerPrefs.GetInt ("cur_equip_index_cj");
		if (cur_index == 0) {
			cur_index = 2;
		}
		if (Global.cjList [cur_index].model == "colorMat") {
			StartCoroutine (DelayDisplay ());
		}
	}

	IEnumerator DelayDisplay()
	{
		for (int i = 0; i < 14; i++) {
			effectGuang [i].SetActive (true);
			yield return new WaitForSecondsRealtime (0.08f);
		}
	}
}

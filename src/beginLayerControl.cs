/*
 * Wires its two buttons once in Awake through EventTriggerListener and rereads the saved "Diamond"
 * count each time it is enabled. Either click hides this screen and the parent RollyCanvas's
 * m_sphere, then shows the shop or the diamond store.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Begin screen: shows the saved diamonds and opens the shop and the diamond store.
/// </summary>
public class beginLayerControl : MonoBehaviour {
	private Button m_btnShop;
	private Button m_btnAdd;
	private bool addDiamondTag;

	void Awake () {
		m_btnShop = transform.Find ("btn_shop").GetComponent<Button> ();
		m_btnAdd = transform.Find ("Diamond/btn_add").GetComponent<Button> ();
		EventTriggerListener.Get (m_btnShop.gameObject).onClick = OnShop;
		EventTriggerListener.Get (m_btnAdd.gameObject).onClick = OnBuy;
	}

	/// <summary>
	/// Runs on every activation, so coming back from the shop or the store shows the current count.
	/// </summary>
	void OnEnable () {
		DisplayDiamond ();
	}

	/// <summary>
	/// 显示钻石数
	/// </summary>
	public void DisplayDiamond () {
		// GetInt gives 0 for a key never saved, so a new player sees 0.
		transform.Find ("Diamond/txt_diamond").GetComponent<Text> ().text = string.Format ("{0}", PlayerPrefs.GetInt ("Diamond"));
	}

	public void Reset () {
		addDiamondTag = false;
	}

	void OnShop (GameObject ob) {
		gameObject.SetActive (false);
		transform.parent.GetComponent<RollyCanvas> ().m_sphere.gameObject.SetActive (false);
		transform.parent.GetComponent<RollyCanvas> ().getShop ().gameObject.SetActive (true);
	}

	void OnBuy (GameObject ob) {
		gameObject.SetActive (false);
		transform.parent.GetComponent<RollyCanvas> ().m_sphere.gameObject.SetActive (false);
		transform.parent.GetComponent<RollyCanvas> ().getBuy ().SetActive (true);
		transform.parent.GetComponent<RollyCanvas> ().getBuy ().GetComponent<BuyLayer> ().DisplayDiamond ();
	}
}

/*
 * Runs the in-game pause panel. Its buttons pause and resume through Time.timeScale and the main
 * audio source, flip the stored mute flag, start a no-ads purchase, or leave the run for the main
 * menu. initUI in Awake finds child buttons by name and binds each to a handler, so those child
 * names must match. Each choice turns on its own img_choose highlight and hides the others.
 */
using UnityEngine;
using UnityEngine.UI;

public class pauseLayerControl : MonoBehaviour {
	private Button m_btnPause;
	private Button m_btnContinue;
	private Button m_btnMainMenu;
	private Button m_btnVoice;
	private Button m_btnDropAdv;

	private GameObject m_mute;
	private GameObject m_voice;

	public GameObject mainObj;

	void Awake()
	{
		initUI ();
	}
	// Use this for initialization
	void Start () {
	}
		
	private void initUI()
	{
		m_btnPause = transform.Find ("btn_pause").GetComponent<Button>();

		m_btnContinue = transform.Find ("btn_continue").GetComponent<Button> ();

		m_btnMainMenu = transform.Find ("btn_menu").GetComponent<Button> ();

		m_btnVoice = transform.Find ("btn_voice").GetComponent<Button> ();

		m_btnDropAdv = transform.Find ("btn_dropadv").GetComponent<Button> ();

		m_mute = m_btnVoice.transform.Find ("img_mute").gameObject;
		m_voice = m_btnVoice.transform.Find ("img_voice").gameObject;

		EventTriggerListener.Get(m_btnPause.gameObject).onClick = OnPause;

		EventTriggerListener.Get(m_btnVoice.gameObject).onClick = OnVoice;

		EventTriggerListener.Get(m_btnContinue.gameObject).onClick = OnContinue;

		EventTriggerListener.Get (m_btnDropAdv.gameObject).onClick = OnDropAdv;

		EventTriggerListener.Get (m_btnMainMenu.gameObject).onClick = OnMainMenu;

	}

	/// <summary>
	/// The voice icons are refreshed every time the panel is enabled, so they match the stored mute
	/// value whenever it opens.
	/// </summary>
	void OnEnable()
	{
		handleDisplayVoice ();
	}

	private void handleDisplayVoice()
	{
		if (PlayerPrefs.GetInt ("mute") == 0) {
			m_voice.SetActive (true);
			m_mute.SetActive (false);
		} else {
			m_voice.SetActive (false);
			m_mute.SetActive (true);
		}
	}

	public void OnPause(GameObject ob){
		 // A timeScale of zero freezes scaled time and physics steps, while unscaled-time
		 // coroutines keep running. The audio is paused rather than stopped, so OnContinue resumes
		 // it from the same position.
		 Time.timeScale = 0f;
		mainObj.GetComponent<mainControl> ().GetAudioSource ().Pause ();
		m_btnPause.transform.Find ("img_choose").gameObject.SetActive (true);
		m_btnContinue.transform.Find ("img_choose").gameObject.SetActive (false);
		m_btnMainMenu.transform.Find ("img_choose").gameObject.SetActive (false);
	}

	void OnContinue(GameObject ob) {
		Time.timeScale = 1f;
		mainObj.GetComponent<mainControl> ().GetAudioSource ().UnPause ();

		m_btnPause.transform.Find ("img_choose").gameObject.SetActive (false);
		m_btnContinue.transform.Find ("img_choose").gameObject.SetActive (true);
		m_btnMainMenu.transform.Find ("img_choose").gameObject.SetActive (false);

		transform.parent.GetComponent<RollyCanvas> ().getPlayer ().setPauseBgPos();
		this.transform.parent.gameObject.GetComponent<RollyCanvas> ().m_sphere.GetComponent<SphereControl> ().setGameStart (true);
		// Both global flags are set back to true on resume, the same values OnMainMenu leaves
		// behind on its exit.
		Global.colliderTag = true;
		Global.rotateTag = true;
		this.transform.gameObject.SetActive (false);
	}

	void OnMainMenu(GameObject ob) {
		// timeScale is restored first so the menu runs at normal speed. runTag is then set to
		// false, which halts the camera's Follow and mainControl's start-of-run tile fill.
		Time.timeScale = 1f;
		Global.rotateTag = true;
		mainObj.GetComponent<mainControl> ().GetAudioSource ().UnPause ();
		transform.parent.GetComponent<RollyCanvas> ().m_plane_1.GetComponent<ChuChangEffect> ().setGuangDisable();
		m_btnPause.transform.Find ("img_choose").gameObject.SetActive (false);
		m_btnContinue.transform.Find ("img_choose").gameObject.SetActive (false);
		m_btnMainMenu.transform.Find ("img_choose").gameObject.SetActive (true);

		transform.parent.GetComponent<RollyCanvas> ().getPlayer ().resetCountAndTag();
		transform.parent.GetComponent<RollyCanvas> ().getPlayer ().IsDisplayTime (false);
		Global.runTag = false;
		mainObj.GetComponent<mainControl> ().m_sphere.gameObject.SetActive (false);
		mainObj.GetComponent<mainControl> ().m_sphere.GetComponent<SphereControl> ().getFj().SetActive(false);
		mainObj.GetComponent<mainControl> ().m_sphere.GetComponent<SphereControl> ().stopAllEffects ();
		Global.colliderTag = true;
		transform.parent.GetComponent<RollyCanvas> ().getPlayer ().OnBack (null);
		this.transform.gameObject.SetActive (false);
	}

	void OnVoice(GameObject ob) {
		// Mute is stored as 0 or 1, and any value other than 1 counts as sound on, so pressing the
		// button switches to muted.
		if (PlayerPrefs.GetInt ("mute") == 1) {
			m_voice.SetActive (true);
			m_mute.SetActive (false);
			PlayerPrefs.SetInt ("mute", 0);
		} else {
			m_voice.SetActive (false);
			m_mute.SetActive (true);
			PlayerPrefs.SetInt ("mute", 1);
		}
	}

	void OnDropAdv(GameObject ob) {
		// The callback passed to Buy sets noads to 1; when that callback runs is decided by the
		// helper.
		SdKOkGamehelper.Instance.Buy (MainGame.AppConfig.noadsID, () => PlayerPrefs.SetInt ("noads", 1));
	}

	// Update is called once per frame
	void Update () {
	}
}

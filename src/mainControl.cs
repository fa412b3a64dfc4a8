/*
 * Runs the endless track. It parses the config in Awake, then spawns tiles ahead of the sphere at
 * 0.9 z steps and picks background music from whichever canvas screen is active. Update lays four
 * starting tiles when a run begins, then adds more whenever Global.gCount rises past count_plane.
 * InitPanel picks a normal or bonus tile from m_count, and resetMain restores the spawn state for
 * a new run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class mainControl : MonoBehaviour {
	public GameObject m_canvas;
	public GameObject m_sphere;
	public GameObject m_plane;
	public GameObject m_plane_1;

	public AudioClip[] bgAudio;
	private AudioSource  audio_source;


	private GameObject m_cube;
	private GameObject m_cube1;
	private GameObject m_cube2;
	private GameObject m_module;
	private GameObject m_module_D;

	private GameObject m_PlaneChild;
	private GameObject m_PlaneChild_D;
	public GameObject m_camera;

	private Color m_color;
	private int last_result;

	private int count_plane=0;
	private int count_reward_diamond;


	private int m_diff = -1;
	private float z=12.4f;
	private int chushi_count;
	private int m_count;
	void Awake()
	{
		// Parsing runs in Awake so the config lists exist before any Start method reads
		// Global.cjList.
		Global.Parse();
	}
	void Start () {
		m_PlaneChild = (GameObject)Resources.Load("prefabs/Plane_0");
		m_PlaneChild_D = (GameObject)Resources.Load("prefabs/Plane_D");
		m_cube1 = (GameObject)Resources.Load("prefabs/xwcj_cj_02");
		m_cube2 = (GameObject)Resources.Load("prefabs/xwcj_cj_002");
		m_module = (GameObject)Resources.Load("prefabs/PlaneModule");
		m_module_D = (GameObject)Resources.Load("prefabs/PlaneModule_D");
	


		this.StartCoroutine (countTime());

		audio_source = this.gameObject.GetComponent<AudioSource> ();
	}
	public AudioSource GetAudioSource() {
		return audio_source;
	}

	IEnumerator countTime()
	{
		while (true) {
			yield return new WaitForSecondsRealtime (1.0f);
			Global.countTime++;
		}
	}

	void productPanel()
	{
		if (m_sphere.GetComponent<SphereControl> ().getGameState () && Global.runTag) {
			InitPanel ();
		}
	}
		
	void initPanel_begin()
	{
		if (m_sphere.GetComponent<SphereControl> ().getGameState () && Global.runTag) {
			m_plane_1.GetComponent<ChuChangEffect> ().setGuangEnable();
			// chushi_count goes up once per InitPanel call, so this loop spawns until four calls
			// have been made. After that the check does nothing until resetMain sets the count
			// back to 0.
			while (chushi_count < 4) {
				InitPanel ();
			}

		}

	}

	public void resetMain()
	{
		Global.gCount = 0;
		count_plane = 0;
		m_count = 0;
		z = 12.4f;
		chushi_count = 0;
		last_result = 0;
		m_diff = -1;
	}

	GameObject instancePlane_obj(GameObject PlaneChild)
	{
		GameObject myObj = GameObject.Instantiate (PlaneChild);
		// The object is placed at the current z, then z advances by 0.9, so successive spawns from
		// a reset land at 12.4, 13.3, 14.2 and so on.
		myObj.transform.position = new Vector3 (0, 0, z);
		myObj.transform.parent = m_plane.transform;
		myObj.SetActive (true);
		z = z + 0.9f;
		return myObj;
	}

	void InitPanel()
	{
		int cur_index = PlayerPrefs.GetInt ("cur_equip_index_cj");
		if (cur_index == 0) {
			cur_index = 2;
		}
		string model = Global.cjList [cur_index].model;
		if (model == "colorMat") {
			m_cube = m_cube1;
		} 
		else {
			m_cube = m_cube2;
		}
		int index = 0;
		chushi_count++;

			// Every 30th counted tile starts a bonus stretch. Every 11th bonus
			// (count_reward_diamond over 10) uses index 2 with a normal tile, and the others use a
			// Plane_D tile plus three Module_D tiles.
			if (m_count >=30&&m_count%30==0) {
				index = 1;

				m_camera.GetComponent<cameraFollow> ().m_jiangliBg.gameObject.SetActive (true);

				count_reward_diamond++;

				if (count_reward_diamond > 10) {
					index = 2;
					count_reward_diamond = 0;

				if (model == "colorMat") {
						colorConfig ();
					}
				
					// Only a false result from Obstacle advances m_count, so the bonus and colour
					// schedules count those tiles alone.
					bool propShown=instancePlane_obj (m_PlaneChild).GetComponent<PlaneControl> ().Obstacle (m_color, m_cube, index);
					if (!propShown) {
						m_count++;
					}
					
					initPanel_Module ();

				} else {
					
					// m_count does not change here, so the following calls stay in this bonus
					// branch until count_reward_diamond passes 10 and the index-2 branch can
					// advance it.
					instancePlane_obj (m_PlaneChild_D).GetComponent<PlaneControl> ().Obstacle (m_color, m_cube, index);
					initPanel_Module_D ();
					initPanel_Module_D ();
					initPanel_Module_D ();
				}
			}else{
		
					index = 0;
								
					colorConfig();
					
					bool propShown=instancePlane_obj (m_PlaneChild).GetComponent<PlaneControl> ().Obstacle (m_color, m_cube, index);
					if (!propShown) {
						m_count++;
					}

					initPanel_Module ();
			}
		
	}

	 void initPanel_Module()
	{
		GameObject myObj = GameObject.Instantiate (m_module);
		myObj.transform.position = new Vector3 (0, 0,z);
		myObj.transform.parent = m_plane.transform;
		myObj.SetActive (true);
		z = z + 0.9f;

	}

	void initPanel_Module_D()
	{
		GameObject myObj1 = GameObject.Instantiate (m_module_D);
		myObj1.transform.position = new Vector3 (0, 0,z);
		myObj1.transform.parent = m_plane.transform;
		myObj1.SetActive (true);
		z = z + 0.9f;

	}
		
	// Update is called once per frame
	void Update () {
		// Mute is read from PlayerPrefs every frame, so the pause layer's toggle takes effect
		// without a direct call.
		audio_source.mute = Convert.ToBoolean (PlayerPrefs.GetInt ("mute"));
		if (m_canvas.GetComponent<RollyCanvas> ().getBeginer ().gameObject.activeSelf) {
			audio_source.clip = bgAudio [0];
			if (!audio_source.isPlaying) {
				audio_source.Play ();
			}
		}
		// The timeScale check keeps a source paused by the pause layer from being restarted,
		// because a paused source reports isPlaying as false.
		if (m_canvas.GetComponent<RollyCanvas> ().getPlayer ().gameObject.activeSelf && Global.runTag && Time.timeScale > 0) {
			audio_source.clip = bgAudio [1];
			if (!audio_source.isPlaying) {
				audio_source.Play ();
			}
		}
		initPanel_begin ();
		
		if (!m_sphere.GetComponent<SphereControl> ().getGameState () && !Global.runTag) {
			audio_source.Stop ();
			m_camera.GetComponent<cameraFollow> ().setRun (false);
		}
		// Only one InitPanel call is made per frame however far gCount jumped, because count_plane
		// then jumps straight to gCount.
		if (Global.gCount > count_plane&&m_sphere.GetComponent<SphereControl> ().getGameState ()) {
			InitPanel ();
			count_plane = Global.gCount;
		}

		// StartCoroutine runs delayStart up to its first yield straight away, and that step clears
		// resumeTag, so one resume starts only one coroutine.
		if (Global.resumeTag) {
			Global.resumeDia = Global.diamond_count;
			StartCoroutine (delayStart ());
		}

	}

	IEnumerator delayStart()
	{
		Global.resumeTag = false;
		yield return new WaitForSecondsRealtime (0.2f);
		m_sphere.GetComponent<SphereControl> ().resetPos ();
		m_sphere.gameObject.SetActive (true);
		m_sphere.GetComponent<SphereControl> ().setGameStart (true);
	}

	private void colorConfig()
	{

		// m_diff holds the last ten-tile block that was coloured, so the colour changes at most
		// once per block: m_count 25 is block 2, and only m_count 30 moves on to block 3.
		if (Mathf.FloorToInt (m_count/10) <= m_diff) {
			return;
		}
		m_diff = Mathf.FloorToInt (m_count/10);

		// Range(1, 7) returns 1 to 6. A roll equal to the last colour is re-rolled only once, so a
		// repeat can still happen.
		int result = UnityEngine.Random.Range (1, 7);

		if (result == last_result) {
			result = UnityEngine.Random.Range (1, 7);
		}

		Debug.Log ("result:" + result);
		if (result == 1) {
			m_color = new Color (0.6617f, 0.3315f, 0.0778f, 0f);
		}
		if (result == 2) {
			m_color = new Color (0.2397f, 0.0908f, 0.6176f, 0);
		}
		if (result == 3) {
			m_color = new Color (0.3182f, 0.625f, 0.0689f, 0);
		}
		if (result == 4) {
			m_color = new Color (0.75f, 0.5583f, 0.0606f, 0);
		}
		if (result == 5) {
			m_color = new Color (0.0648f, 0.5882f, 0.5451f, 0);
		}
		if (result ==6) {
			m_color = new Color (0.7205f, 0.1642f, 0.1642f, 0);
		}
		last_result = result;
	
	}
}

/*
 * Moves the camera together with the sphere, pulse, speed-line and reward background objects each
 * frame while a run is active, at a speed tied to Global.count. It also sets up the reward
 * background material and the camera's clear colour from the equipped scene entry, scrolls that
 * material's texture offset in a loop, and briefly narrows the field of view on request. Follow,
 * the scroll wait and the set/reset methods all share the speed field.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class cameraFollow : MonoBehaviour {

	private Vector3 offsetPosition;
	public Transform m_Plane;
	public Transform m_Plane1;
	public Transform m_Sphere;
	public Transform m_maiChong;
	public Transform m_speedLine;
	public Transform m_jiangliBg;

	private Material mat;
	private float speed = 3.6f;
	private float changeSpeed = 0.5f;
	public bool run;
	// Use this for initialization
	void Start () {
		setSceneBgTexture ();
		StartCoroutine (ShaderChange ());
	}
	public void setSceneBgTexture()
	{
		// GetInt returns 0 for a missing key, so an unset choice falls back to scene entry 2.
		int cur_index = PlayerPrefs.GetInt ("cur_equip_index_cj");
		if (cur_index == 0) {
			cur_index = 2;
		}
		Texture t = Resources.Load("scenebg/"+ Global.cjList[cur_index].bg, typeof(Texture)) as Texture;

		// The texture goes on the shared material, while the offset and scales below go on the
		// renderer's own material instance, which ShaderChange then animates.
		m_jiangliBg.GetComponent<MeshRenderer> ().sharedMaterial.SetTexture ("_uv", t);

		mat = m_jiangliBg.gameObject.GetComponent<Renderer> ().material;
		mat.SetTextureOffset ("_uv", new Vector2 (1f,1f));

		// Scale is stored as "x,y" with dotted decimals, whatever the device's locale; float.Parse
		// throws if a part is missing or not a number.
		string[] scale = Global.cjList [cur_index].scale.Split(',');
		mat.SetTextureScale ("_uv", new Vector2 (float.Parse (scale [0], CultureInfo.InvariantCulture), float.Parse (scale [1], CultureInfo.InvariantCulture)));

		// rgba is split on underscores into four 0-255 channels; for example 255_128_0_255 gives
		// (1, 0.502, 0, 1). uv_params must hold at least five comma-separated numbers.
		string[] rgba = Global.cjList [cur_index].rgba.Split('_');
		string[] uv_params = Global.cjList [cur_index].uv_params.Split (',');
		string[] maskscale = Global.cjList [cur_index].maskscale.Split (',');
		mat.SetTextureScale ("_mask", new Vector2 (float.Parse (maskscale [0], CultureInfo.InvariantCulture), float.Parse (maskscale [1], CultureInfo.InvariantCulture)));

		mat.SetFloat ("_h_w", float.Parse (uv_params [0], CultureInfo.InvariantCulture));
		mat.SetFloat ("_h_opacity", float.Parse (uv_params [1], CultureInfo.InvariantCulture));
		mat.SetFloat ("_speedtime", float.Parse (uv_params [2], CultureInfo.InvariantCulture));
		mat.SetFloat ("_u_FX", float.Parse (uv_params [3], CultureInfo.InvariantCulture));
		mat.SetFloat ("_v_FX", float.Parse (uv_params [4], CultureInfo.InvariantCulture));
			
		transform.GetComponent<Camera> ().backgroundColor = new Color (float.Parse (rgba [0]) / 255, float.Parse (rgba [1]) / 255, float.Parse (rgba [2]) / 255, float.Parse (rgba [3]) / 255);


	}

	public void handleCamera()
	{
		// Global.bCamera stays true for the 0.5 seconds the view is zoomed to 40 degrees; resetCam
		// then restores 60 and clears the flag.
		Global.bCamera = true;
		transform.GetComponent<Camera> ().fieldOfView = 40;
		this.Invoke ("resetCam", 0.5f);
	}
	private void resetCam()
	{
		transform.GetComponent<Camera> ().fieldOfView = 60;
		Global.bCamera = false;
	}

	public void setRun(bool _runTag) {
		this.run = _runTag;
	}

	void FixedUpdate () { 
	}

	IEnumerator ShaderChange () {
		// Each pass lowers both offset components by 0.002 and snaps them back to 1 on reaching
		// -1, so the scroll repeats. The wait is deltaTime times speed, which means a higher speed
		// scrolls more slowly.
		while (mat.GetTextureOffset ("_uv").x> -1)
		{
			var x = mat.GetTextureOffset ("_uv").x-0.002f;
			var y = mat.GetTextureOffset ("_uv").y-0.002f;
			mat.SetTextureOffset ("_uv", new Vector2 (x, y));

			if (mat.GetTextureOffset ("_uv").x <= -1) {
				mat.SetTextureOffset ("_uv", new Vector2 (1f,1f));
			}

			yield return new WaitForSecondsRealtime (Time.deltaTime * speed);
		}
	}
		


	void LateUpdate () {
		Follow ();
	}

	void Follow(){
		// Objects move only while the global run flag and the sphere's game state are both true.
		// Every object moves by the same z step, so the spacing between them is kept.
		if (Global.runTag && m_Sphere.GetComponent<SphereControl> ().getGameState ()) {
			
			var distance = speed * Time.deltaTime;

			m_Sphere.position = m_Sphere.position + new Vector3(0,0,transform.forward.z * distance);

			m_maiChong.position = m_maiChong.position + new Vector3(0,0,transform.forward.z * distance);

			m_speedLine.position = m_speedLine.position + new Vector3(0,0,transform.forward.z * distance);
			m_jiangliBg.position = m_jiangliBg.position + new Vector3(0,0,transform.forward.z * distance);

			transform.Translate (0, 0, transform.forward.z * distance);

			}
		}



	/// <summary>
	/// The boost is 1.5 times the normal speed: 5.4 below count 60, and for count 90 it is (3.6 +
	/// 0.5*2)*1.5 = 6.9.
	/// </summary>
	public void setCameraSpeed() {
		if (Global.count <60) {
			speed = 5.4f;
		} else {
			speed = (3.6f + 0.5f * Mathf.Floor ((Global.count - 30) / 30))*1.5f;
		}
	}

    /// <summary>
    /// Restores the unboosted speed for the current count, the same value Update sets on multiples
    /// of 30.
    /// </summary>
    public void resetSpeed()
    {
        if (Global.count < 60)
        {
            speed = 3.6f;
        }
        else
        {
            // For count 60 the speed is 3.6 + 0.5*1 = 4.1, as Update sets it.
            speed = 3.6f + 0.5f * Mathf.Floor((Global.count - 30) / 30);
        }
    }

    public void ResetCameraAndSphere() {
        resetSpeed();
        m_Sphere.localPosition = new Vector3(0, -0.32f, -0.46f);
        m_Sphere.parent.eulerAngles = Vector3.zero;
        m_Sphere.eulerAngles = new Vector3(-105, 0, 0);
        transform.localPosition = new Vector3(0, 0, -1.75f);
        m_maiChong.position = Vector3.zero;
        m_speedLine.position = Vector3.zero;
        m_jiangliBg.position = Vector3.zero;

        EnableObjs();
    }
	private void EnableObjs() {
		for (int i = 0; i < m_Plane1.childCount; i++) {
			m_Plane1.GetChild (i).gameObject.SetActive (true);
		}
	}
	void Update()
	{
		// Update sets speed only when count is exactly a multiple of 30, from 60 upward, and the
		// value then holds until the next multiple. With integer division, count 120 gives 3.6 +
		// 0.5*3 = 5.1.
		if (Global.count >=60&&Global.count%30==0) {
			speed = 3.6f + 0.5f * Mathf.Floor ((Global.count - 30) / 30);
		}
	}
}

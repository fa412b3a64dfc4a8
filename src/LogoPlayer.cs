/*
 * Plays an intro video while the player sphere and its start screen are hidden, then shows a logo
 * image for 2.5 seconds before restoring both and starting the SDK. Event callbacks pass control
 * along: finishing preparation starts playback, reaching the loop point stops it, and Invoke
 * schedules the hide.
 */
using UnityEngine;
using UnityEngine.Video;
public class LogoPlayer : MonoBehaviour {
	public VideoPlayer videoPlayer;
	public GameObject m_imgLogo;
	void Start () {
		m_imgLogo.SetActive (false);
		videoPlayer.gameObject.SetActive (true);
		Camera.main.GetComponent<cameraFollow> ().m_Sphere.GetComponent<SphereControl> ().m_canvas.GetComponent<RollyCanvas> ().getBeginer ().gameObject.SetActive (false);
		Camera.main.GetComponent<cameraFollow> ().m_Sphere.gameObject.SetActive (false);
		videoPlayer.prepareCompleted += VideoPrepareCompleted;
	}

	// Update is called once per frame
	void Update () {
	}

	void VideoPrepareCompleted(VideoPlayer video)
	{
		video.Play();
		video.loopPointReached += VideoLoopReached;      
	}
	private void VideoLoopReached(VideoPlayer video)
	{
		video.Stop();
		m_imgLogo.SetActive (true);
		// Invoke runs on scaled time, so with a timeScale of zero the logo would stay on screen
		// and Hidelogo would not run.
		this.Invoke ("Hidelogo", 2.5f);
	}
	private void Hidelogo()
	{
		this.gameObject.SetActive (false);
		m_imgLogo.SetActive (false);
		Camera.main.GetComponent<cameraFollow> ().m_Sphere.GetComponent<SphereControl> ().m_canvas.GetComponent<RollyCanvas> ().getBeginer ().gameObject.SetActive (true);
		Camera.main.GetComponent<cameraFollow> ().m_Sphere.gameObject.SetActive (true);

		SdKOkGamehelper.Instance.InitSDK();
	}


}

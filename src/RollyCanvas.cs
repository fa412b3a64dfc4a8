/*
 * Holds the root canvas's layer objects and scene references, hands out their control components,
 * and returns the game to its begin screen. ResetState destroys the children of m_plane and resets
 * the sphere, camera, layers and Global counters. After a short real-time delay it reactivates the
 * sphere and starts the game. playLayerControl calls it from its back and restart handlers.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class RollyCanvas : MonoBehaviour {

    /// <summary>
    /// Parent whose children are destroyed by DestroyChild on every reset.
    /// </summary>
    public Transform m_plane;

    public GameObject m_plane_1;

    public Transform m_sphere;
    public Transform m_mainControl;
    GameObject ob_player;
    GameObject ob_beginer;
    GameObject ob_pause;
    GameObject ob_stop;
    GameObject ob_shop;
    GameObject ob_buy;

	// Use this for initialization
	void Awake () {
	    
        initUI();
	}

    void Start() { 
    
    }

    /// <summary>
    /// Looks up each layer by exact child name under this transform. If a child is renamed or
    /// missing, Find returns null and the .gameObject access throws. Doing this in Awake fills the
    /// fields before any Start calls a getter.
    /// </summary>
    void initUI()
    {
        ob_player = this.transform.Find("playLayer").gameObject;
        ob_beginer = this.transform.Find("beginLayer").gameObject;
        ob_pause = this.transform.Find("pauseLayer").gameObject;
        ob_stop = this.transform.Find("stopLayer").gameObject;
        ob_shop = this.transform.Find("shopLayer").gameObject;
        ob_buy = this.transform.Find("buyLayer").gameObject;
    }

    /// <summary>
    /// The component getters run GetComponent again on every call instead of caching the result.
    /// </summary>
    public playLayerControl getPlayer() {
        return ob_player.GetComponent<playLayerControl> ();
    }

    public beginLayerControl getBeginer() {
        return ob_beginer.GetComponent<beginLayerControl>();
    }

    public GameObject getPause() {
        return ob_pause;
    }

    public stopLayerControl getStop() {
        return ob_stop.GetComponent<stopLayerControl>();
    }

    public shopLayerControl getShop() {
        return ob_shop.GetComponent<shopLayerControl>();
    }

    public GameObject getBuy() {
        return ob_buy;
    }

    public mainControl getMainControl() {
        return m_mainControl.GetComponent<mainControl>();
    }

    void DestroyChild() {
        for (int i = 0; i < m_plane.childCount; i++) {
            GameObject.Destroy(m_plane.GetChild(i).gameObject);
        }
    }

    public void ResetState()
    {
        DestroyChild();
        m_sphere.GetComponent<SphereControl>().resetLastCount();
        m_sphere.GetComponent<SphereControl>().m_down = false;
        m_sphere.GetComponent<SphereControl>().effect_reward_speed_up.SetActive(false);
        Camera.main.GetComponent<cameraFollow>().ResetCameraAndSphere();
        ob_player.GetComponent<playLayerControl>().getSpeedTip().SetActive(false);
        ob_player.SetActive(false);
        ob_beginer.SetActive(true);
        ob_pause.SetActive(false);
        ob_stop.SetActive(false);
        getBeginer().DisplayDiamond();

        Global.resumeCount = 0;
        Global.moveCount = 0;

        Global.rotateTag = true;
        Global.runTag = false;

        getMainControl().resetMain();

        StartCoroutine(delayStart());      
    }

    /// <summary>
    /// WaitForSecondsRealtime uses unscaled time, so the 0.2 s wait still ends while Time.timeScale
    /// is 0.
    /// </summary>
    IEnumerator delayStart() {
        yield return new WaitForSecondsRealtime(0.2f);
        m_sphere.gameObject.SetActive(true);
        m_sphere.GetComponent<SphereControl>().setGameStart(true);
    }

    void Update() {

    }

    void FixedUpdate() {
        
    }

   

}

/*
 * A purchase screen that shows the diamond balance stored in PlayerPrefs under "Diamond" and
 * credits diamonds after a paid purchase or a finished ad. Purchase callbacks add 200, 500 or 900
 * and refresh the label straight away. The ad callback only sets a flag, and Update then adds 2 on
 * the next frame. The back button either returns to play, restarting the sphere after half a
 * second, or reopens the shop, depending on Global.shopTag.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyLayer : MonoBehaviour
{
    private Button m_btnBack;
    private Button m_btnWatchAdv;
    private Button m_btnBuy_2;
    private Button m_btnBuy_5;
    private Button m_btnBuy_9;

    public GameObject getDiamondEffect;
    
    /// <summary>
    /// Set by the ad callback and cleared by Update after it credits the reward, so the reward is
    /// applied in Update rather than inside the ad callback.
    /// </summary>
    private bool addDiamondTag = false;
    
    // Use this for initialization
    void Awake () {

        // DisplayDiamond finds its text by path on every call, so it does not need InitUI to have
        // run first.
        DisplayDiamond();
        InitUI();
    }
    void Start()
    {

    }
    
    void InitUI()
    {
        // If any of these paths is missing, Find returns null and the GetComponent call throws, so
        // no listeners after it get wired.
        this.m_btnBack = transform.Find("img_top/btn_back").GetComponent<Button>();
        this.m_btnBuy_2 = transform.Find("center/img_center/btn_200").GetComponent<Button>();
        this.m_btnBuy_5 = transform.Find("center/img_center/btn_500").GetComponent<Button>();
        this.m_btnBuy_9 = transform.Find("center/img_center/btn_900").GetComponent<Button>();
        this.m_btnWatchAdv = transform.Find("img_top/btn_adv").GetComponent<Button>();
        
        EventTriggerListener.Get(m_btnBack.gameObject).onClick = OnBack;
        EventTriggerListener.Get(m_btnWatchAdv.gameObject).onClick = OnAdv;
        EventTriggerListener.Get(m_btnBuy_2.gameObject).onClick = OnShop1;
        EventTriggerListener.Get(m_btnBuy_5.gameObject).onClick = OnShop2;
        EventTriggerListener.Get(m_btnBuy_9.gameObject).onClick = OnShop3;    
        
    }
    

    void OnShop1(GameObject ob)
    {
        SdKOkGamehelper.Instance.Buy(MainGame.AppConfig.gold_200, () => AddDiamond(200));
    }

    void OnShop2(GameObject ob)
    {
        SdKOkGamehelper.Instance.Buy(MainGame.AppConfig.gold_500, () => AddDiamond(500));
    }

    void OnShop3(GameObject ob)
    {
        SdKOkGamehelper.Instance.Buy(MainGame.AppConfig.gold_900, () => AddDiamond(900));
    }

    void AddDiamond(int count)
    {
        // GetInt returns 0 for a missing key, so a first purchase of 200 stores 200.
        PlayerPrefs.SetInt("Diamond", PlayerPrefs.GetInt("Diamond") + count);
        DisplayDiamond();
    }
    void OnBack(GameObject ob)
    {
        Debug.Log("OnBack");
        // When shopTag is false, this layer hides, the sphere is reset, the beginner panel is
        // shown and StartGame runs 0.5 seconds later.
        if (!Global.shopTag)
        {
            transform.gameObject.SetActive(false);
            this.getDiamondEffect.SetActive(false);
            Global.runTag = false;
            transform.parent.GetComponent<RollyCanvas>().m_sphere.GetComponent<SphereControl>().m_down = false;
            transform.parent.GetComponent<RollyCanvas>().m_sphere.GetComponent<SphereControl>().setGameStart(false);
            transform.parent.GetComponent<RollyCanvas>().getBeginer().gameObject.SetActive(true);
            transform.parent.GetComponent<RollyCanvas>().m_sphere.gameObject.SetActive(true);
            // Invoke looks StartGame up by name, so renaming that method silently stops the
            // restart.
            Invoke("StartGame", 0.5f);
        }
        else
        {
            transform.gameObject.SetActive(false);
            transform.parent.GetComponent<RollyCanvas>().getShop().gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// 显示钻石数
    /// </summary>
    public void DisplayDiamond()
    {
        Debug.Log("Diamond:"+ PlayerPrefs.GetInt("Diamond"));
        transform.Find("img_top/txt_diamond").GetComponent<Text>().text = string.Format("{0}", PlayerPrefs.GetInt("Diamond"));
    }
    private void StartGame()
    {
        transform.parent.GetComponent<RollyCanvas>().m_sphere.GetComponent<SphereControl>().setGameStart(true);
    }
    void OnAdv(GameObject ob)
    {
        SdKOkGamehelper.Instance.playAdVideo(onFinished);
    }

    //看完广告后执行
    void onFinished()
    {
        this.addDiamondTag = true;
    }
    
    void Update()
    {
        if (this.addDiamondTag)
        {
            PlayerPrefs.SetInt("Diamond",PlayerPrefs.GetInt("Diamond")+2);
      // Also refreshes the beginner panel's count, reached through the camera's followed sphere
      // and its canvas.
      Camera.main.gameObject.GetComponent<cameraFollow>().m_Sphere.GetComponent<SphereControl>().m_canvas.GetComponent<RollyCanvas>().getBeginer().DisplayDiamond();
            DisplayDiamond();
            // Switching the effect off and then on restarts it even when it is already active.
            this.getDiamondEffect.SetActive(false);
            this.getDiamondEffect.SetActive(true);
            this.addDiamondTag = false;
        }
    }
}

/*
 * Runs a shop screen with two scrolling lists, one filled from Global.shopList and one from
 * Global.cjList, and keeps all its state in PlayerPrefs. OnEnable reads the equipped ids, their
 * indexes and the high score, wires the buttons in InitUI, fills each TableView through its item
 * callback, and scrolls the equipped entry to the centre. The item callbacks grey out and lock
 * entries that have no saved "<id>_lock" or "<id>_lock_cj" flag. Tapping a cell goes to
 * DisplayPointsOrBuy or DisplayBuyCj, which either shows the unlock price or equips the item. The
 * buy buttons spend the saved Diamond count, and the ad button grants diamonds through a flag that
 * Update consumes.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;

public class shopLayerControl : MonoBehaviour
{
    private Button m_btnBack;
    private Button m_btnBuy;
    private Button m_unlock_rdiamond;
    private Button m_btn_advCount;
    private Button m_unlock_diamond;
    private GameObject m_pageView;
    private GameObject m_pageView_cj;
    public GameObject getDiamondEffect;
    /// <summary>
    /// -1 means no locked skin is selected; DisplayPointsOrBuy sets it and OnBack resets it.
    /// </summary>
    private int cur_unlock_shop_index = -1;
    /// <summary>
    /// Index into Global.cjList of the locked entry last selected by DisplayBuyCj; OnBuyCj charges
    /// for this entry.
    /// </summary>
    private int cur_unlock_cj_index = -1;
    /// <summary>
    /// List index of the equipped skin; InitTableView scrolls so that this index sits in the centre
    /// slot.
    /// </summary>
    private int cur_equip_index = -1;
    private int cur_equip_index_cj = -1;
    /// <summary>
    /// Cell of the selected locked skin; OnBuySkin tints its icon white and hides its lock after a
    /// purchase.
    /// </summary>
    private GameObject curChoosedLock;
    private GameObject curChoosedLock_cj;
    private GameObject obj_Skin_pointTip;
    private GameObject obj_Cj_pointTip;
    private Text text_skin_cost_point;
    private Text text_skin_cost_dia;
    private Text text_cj_cost_dia;
    private Text text_cj_cost_point;
    private Button btn_buy_skin;
    private Button btn_buy_cj;
    private Image img_Tip;
    private TableView tb_skin;
    private TableView tb_cj;
    /// <summary>
    /// Equipped ids loaded from PlayerPrefs in OnEnable; 0 means nothing has been equipped yet.
    /// </summary>
    private int cur_equip_shopId;
    private int cur_equip_cjId;
    private bool reloadtag;
    /// <summary>
    /// Set by OnFinished and consumed on the next Update, which pays the ad reward.
    /// </summary>
    private bool addDiamondTag;
    /// <summary>
    /// Saved high score; type 1 entries whose buy value is at or below it unlock on their own.
    /// </summary>
    private int m_hisScore;
    private void Awake()
    {
    }
    void Start()
    {
        // InitUI runs from OnEnable, which Unity calls before Start, so m_btnBack is already
        // assigned here. Only a 1125x2436 screen moves the back button and the diamond counter
        // down 30 units.
        if (Screen.width == 1125 && Screen.height == 2436)
        {
            m_btnBack.transform.localPosition = new Vector3(m_btnBack.transform.localPosition.x, m_btnBack.transform.localPosition.y - 30, m_btnBack.transform.localPosition.z);
            Transform trans_diamond = transform.Find("img_top/Diamond");
            trans_diamond.localPosition = new Vector3(trans_diamond.localPosition.x, trans_diamond.localPosition.y - 30, trans_diamond.localPosition.z);
        }
    }
    /// <summary>
    /// Fetches the server time and hands the response text to SplitTime once the request has
    /// succeeded; a failed request leaves the saved date and count alone.
    /// </summary>
    IEnumerator GetTime()
    {
        string timeURL = "http://cgi.im.qq.com/cgi-bin/cgi_svrtime";
        WWW www = new WWW(timeURL);
        while (!www.isDone)
        {
            yield return www;
        }
        if (string.IsNullOrEmpty(www.error))
            SplitTime(www.text);
    }
    /// <summary>
    /// Keeps only the text before the first space as the date. When it differs from the saved
    /// "_time" value, the new date is stored and seeCount, the count of ads paid for, returns to 0.
    /// </summary>
    void SplitTime(string dateTime)
    {
        string[] s = dateTime.Split(' ');
        string oldDate = PlayerPrefs.GetString("_time");
        if (oldDate != s[0])
        {
            PlayerPrefs.SetString("_time", s[0]);
            PlayerPrefs.SetInt("seeCount", 0);
        }
    }
    /// <summary>
    /// Caches the buttons, labels and tip image under fixed child paths; a missing path throws
    /// here, before either list is built.
    /// </summary>
    private void InitUI()
    {
        m_btnBack = transform.Find("img_top/btn_back").GetComponent<Button>();
        m_btnBuy = transform.Find("img_top/Diamond/btn_add").GetComponent<Button>();
        
        img_Tip = transform.Find("img_center/Tips").GetComponent<Image>();
        // onClick is assigned, not added to, so running InitUI on every OnEnable replaces these
        // handlers instead of stacking them.
        EventTriggerListener.Get(m_btnBack.gameObject).onClick = OnBack;
        EventTriggerListener.Get(m_btnBuy.gameObject).onClick = OnAdv;

        m_pageView = transform.Find("img_center/ScrollView").gameObject;
        m_pageView_cj = transform.Find("img_center/ScrollView_cj").gameObject;

        obj_Skin_pointTip = transform.Find("img_center/img_yuankuang").gameObject;
        text_skin_cost_point = obj_Skin_pointTip.transform.Find("score").GetComponent<Text>();
        btn_buy_skin = transform.Find("img_center/btn_buy").GetComponent<Button>();
        text_skin_cost_dia = btn_buy_skin.transform.Find("txt_diamond").GetComponent<Text>();

        obj_Cj_pointTip = transform.Find("img_center/img_yuankuangCj").gameObject;
        text_cj_cost_point = obj_Cj_pointTip.transform.Find("score").GetComponent<Text>();
        btn_buy_cj = transform.Find("img_center/btn_buycj").GetComponent<Button>();
        text_cj_cost_dia = btn_buy_cj.transform.Find("txt_diamond").GetComponent<Text>();

        EventTriggerListener.Get(btn_buy_skin.gameObject).onClick = OnBuySkin;
        EventTriggerListener.Get(btn_buy_cj.gameObject).onClick = OnBuyCj;
    }
    void OnBuySkin(GameObject ob)
    {
        int dia = PlayerPrefs.GetInt("Diamond");
        // cur_unlock_shop_index and curChoosedLock come from DisplayPointsOrBuy, so a locked item
        // has to be selected before this button does anything useful.
        if (dia >= Global.shopList[cur_unlock_shop_index].buy)
        {
            Image imgCur = curChoosedLock.transform.Find("img_goods").GetComponent<Image>();
            imgCur.color = Color.white;
            imgCur.transform.Find("img_lock").gameObject.SetActive(false);
            // With 300 diamonds and a price of 120, 180 is saved, and the "_lock" flag makes the
            // next reload draw the cell unlocked. The skin is not equipped until its now-unlocked
            // cell is selected again.
            PlayerPrefs.SetInt("Diamond", dia - Global.shopList[cur_unlock_shop_index].buy);
            PlayerPrefs.SetInt(Global.shopList[cur_unlock_shop_index].id + "_lock", 1);
            btn_buy_skin.gameObject.SetActive(false);
            DisplayDiamond();
        }
        else
        {
            DiamondNotEnoughTip();
        }
    }
    void OnBuyCj(GameObject ob)
    {
        // Same flow as OnBuySkin for the second list, with its own selection fields and a
        // "_lock_cj" key suffix.
        int dia = PlayerPrefs.GetInt("Diamond");
        if (dia >= Global.cjList[cur_unlock_cj_index].buy)
        {
            Image imgCur = curChoosedLock_cj.transform.Find("img_goods").GetComponent<Image>();
            imgCur.color = Color.white;
            imgCur.transform.Find("img_lock").gameObject.SetActive(false);
            PlayerPrefs.SetInt("Diamond", dia - Global.cjList[cur_unlock_cj_index].buy);
            PlayerPrefs.SetInt(Global.cjList[cur_unlock_cj_index].id + "_lock_cj", 1);
            btn_buy_cj.gameObject.SetActive(false);
            DisplayDiamond();
        }
        else
        {
            DiamondNotEnoughTip();
        }
    }
    void InitTableView()
    {
        Debug.Log("shopList.Count:" + Global.shopList.Count);
        tb_skin = m_pageView.gameObject.GetComponent<TableView>();
        tb_skin.ReLoad(0);
        tb_skin.viewCount = Global.shopList.Count;
        tb_skin.InitList(Global.shopList.Count);
        tb_skin.SetItemCall = _SetItemCallBack;
        tb_skin.ReLoad(Global.shopList.Count);
        // Shifts content by 142 units per slot, so the equipped index lands where index 2 sits at
        // zero: index 2 gives 0 and index 5 gives -426. This matches the 142-unit slot that
        // shopItemControl uses for its centre band.
        tb_skin.content.DOLocalMoveX(-(cur_equip_index - 2) * 142, 1);
        
    }
    void _SetItemCallBack(GameObject ob, int index)
    {
        ob.SetActive(true);
        Image img_goods = ob.transform.Find("img_goods").GetComponent<Image>();
        GameObject img_lock = img_goods.transform.Find("img_lock").gameObject;
        // Type 0 cells show no icon and return before a click listener is attached here, so
        // tapping them selects nothing.
        if (Global.shopList[index].type == 0)
        {
            img_goods.gameObject.SetActive(false);
            return;
        }
        else
        {
            img_goods.gameObject.SetActive(true);
            img_goods.sprite = Resources.Load("sprite/shop/" + Global.shopList[index].icon, typeof(Sprite)) as Sprite;
        }
        Debug.Log("index:" + index + "cur_equip_shopId:" + cur_equip_shopId);
        // Records where the equipped entry sits, so the scroll in InitTableView can centre it.
        if (cur_equip_shopId == Global.shopList[index].id)
        {
            img_lock.SetActive(false);
            cur_equip_index = index;
        }
        // Reaching the score unlocks an entry for good: with a high score of 500, an entry whose
        // buy is 300 gets its "_lock" flag saved.
        if (Global.shopList[index].type == 1 && m_hisScore>= Global.shopList[index].buy) {
            PlayerPrefs.SetInt(Global.shopList[index].id + "_lock", 1);
        }
        if (PlayerPrefs.GetInt(Global.shopList[index].id + "_lock") == 1)
        {

            img_lock.SetActive(false);
            img_goods.color = Color.white;
        }
        else
        {
            // A locked cell is tinted grey (150/255, about 59%) with the lock icon shown; a
            // purchase restores white.
            img_goods.color = new Color(150f/255, 150f/255, 150f/255);
            img_lock.SetActive(true);
        }
        // The listener captures this cell's own index, so a tap selects the cell the same way
        // centring it does.
        ob.GetComponent<Button>().onClick.AddListener(delegate ()
        {
            Debug.Log("fffff");
            DisplayPointsOrBuy(ob, index);
        });
    }
    void InitTableView_CJ()
    {
        Debug.Log("cjList.Count:" + Global.cjList.Count);
        tb_cj = m_pageView_cj.gameObject.GetComponent<TableView>();
        tb_cj.ReLoad(0);
        tb_cj.viewCount = Global.cjList.Count;
        tb_cj.InitList(Global.cjList.Count);
        tb_cj.SetItemCall = _SetItemCallBack_Cj;
        tb_cj.ReLoad(Global.cjList.Count);
        tb_cj.content.DOLocalMoveX(-(cur_equip_index_cj - 2) * 142, 1);
        
    }
    /// <summary>
    /// Mirror of _SetItemCallBack for Global.cjList, using "_lock_cj" keys and sending taps to
    /// DisplayBuyCj.
    /// </summary>
    void _SetItemCallBack_Cj(GameObject ob, int index)
    {
        Debug.Log("indexCj:" + index);
        ob.SetActive(true);
        Image img_goods = ob.transform.Find("img_goods").GetComponent<Image>();
        GameObject img_lock = img_goods.transform.Find("img_lock").gameObject;
        if (Global.cjList[index].type == 0)
        {
            img_goods.gameObject.SetActive(false);
            return;
        }
        else
        {
            img_goods.gameObject.SetActive(true);
            img_goods.sprite = Resources.Load("sprite/shop/" + Global.cjList[index].icon, typeof(Sprite)) as Sprite;
        }
        Debug.Log("index:" + index + "cur_equip_shopId:" + cur_equip_cjId);
        if (cur_equip_cjId == Global.cjList[index].id)
        {
            img_lock.SetActive(false);
            cur_equip_index_cj = index;
        }
        if (Global.cjList[index].type == 1 && m_hisScore >= Global.cjList[index].buy)
        {
            PlayerPrefs.SetInt(Global.cjList[index].id + "_lock_cj", 1);
        }
        if (PlayerPrefs.GetInt(Global.cjList[index].id + "_lock_cj") == 1)
        {

            img_lock.SetActive(false);
            img_goods.color = Color.white;
        }
        else
        {
            img_goods.color = new Color(150f / 255, 150f / 255, 150f / 255);
            img_lock.SetActive(true);
        }
        ob.GetComponent<Button>().onClick.AddListener(delegate ()
        {
            Debug.Log("fffff");
            DisplayBuyCj(ob, index);
        });
    }
    /// <summary>
    /// A locked entry becomes the purchase target and shows either its score requirement (type 1)
    /// or its diamond price (type 2). An unlocked entry is equipped at once. Other type values
    /// leave both price views as they were.
    /// </summary>
    public void DisplayBuyCj(GameObject ob, int index)
    {

        GameObject lock_Ob = ob.transform.Find("img_goods/img_lock").gameObject;
        if (lock_Ob.activeSelf)
        {
            curChoosedLock_cj = ob;
            cur_unlock_cj_index = index;
            if (Global.cjList[index].type == 1)
            {
                obj_Cj_pointTip.SetActive(true);
                btn_buy_cj.gameObject.SetActive(false);
                text_cj_cost_point.text = string.Format("{0}", Global.cjList[index].buy);
            }
            else if (Global.cjList[index].type == 2)
            {
                obj_Cj_pointTip.SetActive(false);
                btn_buy_cj.gameObject.SetActive(true);
                text_cj_cost_dia.text = string.Format("{0}", Global.cjList[index].buy);
            }
        }
        else
        {
            obj_Cj_pointTip.SetActive(false);
            btn_buy_cj.gameObject.SetActive(false);
            setChoosesCj(ob, index);
        }
    }
    private void setChoosesCj(GameObject ob, int index)
    {
        ob.transform.Find("img_goods/img_lock").gameObject.SetActive(false);

        // Saves the choice under equip_shop_id_cj and cur_equip_index_cj, which OnEnable reads
        // back, then has cameraFollow refresh the scene background.
        PlayerPrefs.SetInt("equip_shop_id_cj", Global.cjList[index].id);
        PlayerPrefs.SetInt("cur_equip_index_cj", index);
        PlayerPrefs.SetInt(Global.cjList[index].id + "_lock_cj", 1);
        Camera.main.GetComponent<cameraFollow>().setSceneBgTexture();
    }
    /// <summary>
    /// shopItemControl also calls this on every LateUpdate for whichever cell sits in the centre
    /// band. Scrolling a locked skin to the middle therefore shows its price, and scrolling an
    /// unlocked one there equips it at once.
    /// </summary>
    public void DisplayPointsOrBuy(GameObject ob, int index)
    {

        GameObject lock_Ob = ob.transform.Find("img_goods/img_lock").gameObject;
        // Goes by what the lock icon currently shows, not by PlayerPrefs, so a cell just bought in
        // this session is equipped on the next selection.
        if (lock_Ob.activeSelf)
        {
            curChoosedLock = ob;
            cur_unlock_shop_index = index;
            if (Global.shopList[index].type == 1) {
                obj_Skin_pointTip.SetActive(true);
                btn_buy_skin.gameObject.SetActive(false);
                text_skin_cost_point.text = string.Format("{0}", Global.shopList[index].buy);
            }
            else if (Global.shopList[index].type == 2){
                obj_Skin_pointTip.SetActive(false);
                btn_buy_skin.gameObject.SetActive(true);
                text_skin_cost_dia.text = string.Format("{0}", Global.shopList[index].buy);
            } 
        }
        else
        {
            
            obj_Skin_pointTip.SetActive(false);
            btn_buy_skin.gameObject.SetActive(false);
            setChoosed(ob, index);
        }
    }
    void OnEnable()
    {
        Debug.Log("OnEnabled");
        cur_equip_shopId = PlayerPrefs.GetInt("equip_shop_id");
        // With no saved equip id, the index falls back to 2, which the scroll formula in
        // InitTableView turns into an offset of 0.
        if (cur_equip_shopId == 0)
        {
            cur_equip_index = 2;
        }
        else
        {
            cur_equip_index = PlayerPrefs.GetInt("cur_equip_index");
        }
        m_hisScore = PlayerPrefs.GetInt("HisScore");
        Global.cur_equip_shopId = cur_equip_shopId;
        // InitUI has to cache m_pageView before InitTableView reads it, and cur_equip_index has to
        // be set before the scroll tween is computed.
        InitUI();
        InitTableView();

        cur_equip_cjId = PlayerPrefs.GetInt("equip_shop_id_cj");
        if (cur_equip_cjId == 0)
        {
            cur_equip_index_cj = 2;
        }
        else
        {
            cur_equip_index_cj = PlayerPrefs.GetInt("cur_equip_index_cj");
        }
        Global.cur_equip_cjId = cur_equip_cjId;
        InitTableView_CJ();

        DisplayDiamond();
    }
    private void HideAni()
    {
        DOTween.To(() => img_Tip.color, x => img_Tip.color = x, new Color(1, 1, 1, 0), 2f);
    }
    /// <summary>
    /// Fades the tip image in over 1 s; HideAni, invoked 1 s later, fades it back to transparent
    /// over 2 s.
    /// </summary>
    private void DiamondNotEnoughTip()
    {
        DOTween.To(() => img_Tip.color, x => img_Tip.color = x, new Color(1, 1, 1, 1), 1f);
        Invoke("HideAni", 1f);
    }
    public void DisplayDiamond()
    {
        Debug.Log("Diamond:" + PlayerPrefs.GetInt("Diamond"));
        transform.Find("img_top/Diamond/txt_diamond").GetComponent<Text>().text = string.Format("{0}", PlayerPrefs.GetInt("Diamond"));
    }
    /// <summary>
    /// Reads names like "rgb_255_128_0": token 0 is skipped and tokens 1 to 3 become 0..1 channels,
    /// giving (1, 0.502, 0). Fewer than four tokens, or a token that is not a number, throws.
    /// </summary>
    private Color splitString(string rgbString)
    {
        string[] strs = rgbString.Split('_');
        return new Color(float.Parse(strs[1])/255, float.Parse(strs[2]) / 255, float.Parse(strs[3]) / 255);
    }
    private void setChoosed(GameObject ob, int index)
    {
        ob.transform.Find("img_goods/img_lock").gameObject.SetActive(false);
        // A model containing "rgb" is a flat colour on Materials/feinier; any other model names a
        // texture under sprite/airplane, applied on Materials/zhifeiji. Both paths save mat_route
        // and mat_type.
        if (Global.shopList[index].model.Contains("rgb"))
        {
            Camera.main.GetComponent<cameraFollow>().m_Sphere.GetComponent<SphereControl>().SetMaterialByName("Materials/feinier");
            PlayerPrefs.SetString("mat_route", "Materials/feinier");
            PlayerPrefs.SetString("mat_type", Global.shopList[index].model);
            Camera.main.GetComponent<cameraFollow>().m_Sphere.GetComponent<SphereControl>().setAirPlaneColor(splitString(Global.shopList[index].model));
        }
        else
        {
            Camera.main.GetComponent<cameraFollow>().m_Sphere.GetComponent<SphereControl>().SetMaterialByName("Materials/zhifeiji");
            Texture text = Resources.Load<Texture>("sprite/airplane/" + Global.shopList[index].model);
            Camera.main.GetComponent<cameraFollow>().m_Sphere.GetComponent<SphereControl>().setAirPlaneTexture(text);
            PlayerPrefs.SetString("mat_route", "Materials/zhifeiji");
            PlayerPrefs.SetString("mat_type", Global.shopList[index].model);
        }
        // OnEnable and the item callback read these three keys back to restore the equipped skin
        // and draw it unlocked.
        PlayerPrefs.SetInt("equip_shop_id", Global.shopList[index].id);
        PlayerPrefs.SetInt("cur_equip_index", index);
        PlayerPrefs.SetInt(Global.shopList[index].id + "_lock", 1);
        
        
    }

    /// <summary>
    /// Clears the skin selection, hides this layer, resets the sphere and shows the start screen,
    /// then StartGame restarts play half a second later.
    /// </summary>
    void OnBack(GameObject ob)
    {
        Debug.Log("OnBack");
        cur_unlock_shop_index = -1;
        btn_buy_skin.gameObject.SetActive(false);
        getDiamondEffect.SetActive(false);
        Global.runTag = false;
        gameObject.SetActive(false);
		
        transform.parent.GetComponent<RollyCanvas>().m_sphere.GetComponent<SphereControl>().m_down = false;
        transform.parent.GetComponent<RollyCanvas>().m_sphere.GetComponent<SphereControl>().setGameStart(false);

        this.transform.parent.GetComponent<RollyCanvas>().getBeginer().gameObject.SetActive(true);
        transform.parent.GetComponent<RollyCanvas>().m_sphere.gameObject.SetActive(true);
        
        Invoke("StartGame", 0.5f);
    }
    void StartGame()
    {
        transform.parent.GetComponent<RollyCanvas>().m_sphere.GetComponent<SphereControl>().setGameStart(true);
    }
    /// <summary>
    /// Only raises the flag; the diamonds are added in the next Update.
    /// </summary>
    public void OnFinished()
    {
        addDiamondTag = true;
    }
    public void Reset()
    {
        addDiamondTag = false;
    }
    void OnAdv(GameObject ob)
    {
        // GetTime starts before the ad so that a new date can reset seeCount before the reward is
        // paid. The request and the ad run independently, so this order is not enforced.
        StartCoroutine(GetTime());
        SdKOkGamehelper.Instance.playAdVideo();
        Debug.Log("OnAdv");
    }
    void Update()
    {
        // Each ad watched pays 10 gems, at most 24 times until the saved date changes; beyond that
        // the ad pays nothing.
        if (addDiamondTag && PlayerPrefs.GetInt("seeCount") < 24)
        {
            Debug.LogError("<<<<<<addDiamondTag<<<<<<<");
            // The reward goes into PlayerPrefs first, then both this screen's counter and the
            // start screen's counter are refreshed from it.
            PlayerPrefs.SetInt("Diamond", PlayerPrefs.GetInt("Diamond") + 10);
            Camera.main.gameObject.GetComponent<cameraFollow>().m_Sphere.GetComponent<SphereControl>().m_canvas.GetComponent<RollyCanvas>().getBeginer().DisplayDiamond();
            Camera.main.gameObject.GetComponent<cameraFollow>().m_Sphere.GetComponent<SphereControl>().m_canvas.GetComponent<RollyCanvas>().getBeginer().Reset();
            DisplayDiamond();
            // Turning the effect off before on makes it enable again, so it replays even while a
            // previous reward's effect is still showing.
            getDiamondEffect.SetActive(false);
            getDiamondEffect.SetActive(true);
            addDiamondTag = false;
            PlayerPrefs.SetInt("seeCount", PlayerPrefs.GetInt("seeCount") + 1);
        }
        // Cleared on every frame, so a reward that finishes after the count has reached 24 is
        // dropped, not paid later.
        addDiamondTag = false;
    }
    void LateUpdate()
    {
    }
}

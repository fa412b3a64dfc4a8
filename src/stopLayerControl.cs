/*
 * Runs the panel shown after a death. initProgress compares the saved best score with this run's
 * score: if the plane or scene index rises, a tip first steps through each newly reached entry;
 * otherwise it goes straight to a countdown bar. During the countdown, the player can revive once
 * for 20 stored diamonds or ask for an ad, and a full bar returns to the player panel. Revive
 * handling destroys the obstacle recorded by SphereControl and sets the Global resume flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class stopLayerControl : MonoBehaviour
{
    Button m_btnSeeAdv;
    Button m_btncostDia;
    Button m_btnOk;

    Image m_imgProgress;

    GameObject objCenter;
    GameObject obj_tip;
    Image m_imgPlane;
    Text m_txtScore;
    /// <summary>
    /// Plane indices into Global.shopList for the saved best and for this run; OnOk advances the
    /// old one until it passes the new one. The _cj pair does the same for Global.cjList.
    /// </summary>
    private int m_old_index;
    private int m_new_index;

    private int m_old_index_cj;
    private int m_new_index_cj;

    bool resumetag;
  

    private void Awake()
    {
        InitUI();
    }

    private void Start()
    {
    }

    void InitUI()
    {
        objCenter = transform.Find("center").gameObject;
        obj_tip = transform.Find("tip").gameObject;
        m_btnOk = obj_tip.transform.Find("bg/btn_ok").GetComponent<Button>();
        m_imgPlane = obj_tip.transform.Find("bg/di/plane").GetComponent<Image>();
        m_txtScore = obj_tip.transform.Find("bg/txt_group/score").GetComponent<Text>();
        m_btnSeeAdv = transform.Find("center/btn_adv").GetComponent<Button>();
        m_btncostDia = transform.Find("center/btn_costDia").GetComponent<Button>();
        EventTriggerListener.Get(m_btnSeeAdv.gameObject).onClick = OnAdv;
        EventTriggerListener.Get(m_btncostDia.gameObject).onClick = onBtnCostDiamond;
        EventTriggerListener.Get(m_btnOk.gameObject).onClick = OnOk;
    }

    /// <summary>
    /// Each press shows the next plane: with old 2 and new 4, presses show entries 3 then 4, and
    /// the third press goes past 4 and moves on to the scene list the same way, ending in the
    /// countdown.
    /// </summary>
    void OnOk(GameObject ob)
    {
        m_old_index = m_old_index + 1;
        m_imgPlane.sprite = Resources.Load("sprite/shop/" + Global.shopList[m_old_index].icon, typeof(Sprite)) as Sprite;
        m_txtScore.text = string.Format("{0}", Global.shopList[m_old_index].buy);
        if (m_old_index > m_new_index)
        {
            m_old_index_cj = m_old_index_cj + 1;
            m_imgPlane.sprite = Resources.Load("sprite/shop/" + Global.cjList[m_old_index_cj].icon, typeof(Sprite)) as Sprite;
            m_txtScore.text = string.Format("{0}", Global.cjList[m_old_index_cj].buy);
            if (m_old_index_cj > m_new_index_cj)
            {
                showTime();
            }
        }
    }

    //倒计时
    void showTime()
    {
        obj_tip.SetActive(false);
        objCenter.SetActive(true);
        m_imgProgress = transform.Find("center/progress_bar").GetComponent<Image>();
        StartCoroutine("startProgress");
    }

    //查出城镇的index
    int countCjIndex(int Score)
    {
        // Under 30 gives 2, 30 to 179 gives 3, and anything else, negative scores included, gives
        // 4.
        int result = 2;
        if (Score >= 0 && Score < 30)//0-30
        {
            result = 2;
        }
        else if (Score >= 30 && Score < 180)//30-180
        {
            result = 3;
        }
        else
        {
            result = 4;
        }
        return result;
    }

    //查出飞机的index
    int countAirPlaneIndex(int Score)
    {
        // Under 10 gives 2 and 10 to 44 gives 3. From 45 it is 3 + (score - 10) / 35 with integer
        // division, capped at 7: 45 gives 4, 80 gives 5, and 150 and above give 7. Negative scores
        // give 2.
        int result = 2;

        if (Score >= 0 && Score < 10)
        {
            result = 2;
        }
        else if (Score >= 10 && Score < 45)
        {
            result = 3;
        }
        else if (Score >= 45)
        {
            result = 3 + (Score - 10) / 35;
        }
        if (result > 7)
        {
            result = 7;
        }
        return result;
    }

    public void initProgress()
    {
        //记录到old_index
        m_old_index = countAirPlaneIndex(PlayerPrefs.GetInt("HisScore"));
        //记录到new_index
        m_new_index = countAirPlaneIndex(Global.score);

        m_old_index_cj = countCjIndex(PlayerPrefs.GetInt("HisScore"));
        m_new_index_cj = countCjIndex(Global.score);
        // With neither index changed there is nothing to unlock, so the countdown starts at once;
        // otherwise the tip opens and OnOk shows its first entry.
        if (m_old_index == m_new_index && m_old_index_cj == m_new_index_cj)
        {
            showTime();
        }
        else
        {
            objCenter.SetActive(false);
            obj_tip.SetActive(true);
            OnOk(null);
        }
    }


    private void onBtnCostDiamond(GameObject ob)
    {
        int dia = PlayerPrefs.GetInt("Diamond");
        // Revive costs 20 stored diamonds; with fewer, or once this run's revive is used, nothing
        // happens.
        if (dia >= 20 && Global.resumeCount == 0)
        {
            PlayerPrefs.SetInt("Diamond", dia - 20);
            HandleDisplay();
            OnFinishedResume();
        }
    }

    /// <summary>
    /// Global.dead_restart is set on every press, but the video only plays, and countTime only
    /// resets, once countTime has reached 60.
    /// </summary>
    void OnAdv(GameObject ob)
    {
        Global.dead_restart = true;
        if(Global.countTime >= 60)
        {
            SdKOkGamehelper.Instance.playAdVideo_dead();
            Global.countTime = 0;
        }
    }

    void OnRestart(GameObject ob)
    {
        Debug.Log("OnRestart");
        StopCoroutine("startProgress");
        HandleDisplay();
    }


    /// <summary>
    /// Returns to the player panel: hides this layer, shows options and best, hides pause, empties
    /// the bar and clears Global.runTag. m_imgProgress is only found in showTime, which must have
    /// run first.
    /// </summary>
    public void HandleDisplay()
    {
        transform.gameObject.SetActive(false);
        transform.parent.gameObject.GetComponent<RollyCanvas>().getPlayer().gameObject.SetActive(true);
        transform.parent.gameObject.GetComponent<RollyCanvas>().getPlayer().IsDisplayOpt(true);
        transform.parent.gameObject.GetComponent<RollyCanvas>().getPlayer().IsDisplayBest(true);
        transform.parent.gameObject.GetComponent<RollyCanvas>().getPlayer().IsDisplayBtnPause(false);
        m_imgProgress.fillAmount = 0;
        Global.runTag = false;
    }


    /// <summary>
    /// Adds 0.01 every 0.05 s of real time, so the bar fills in about 100 steps, roughly five
    /// seconds, regardless of Time.timeScale.
    /// </summary>
    IEnumerator startProgress()
    {
        while (true)
        {
            m_imgProgress.fillAmount += 0.01f;
            if (m_imgProgress.fillAmount >= 1)
            {
                Debug.Log("SetActive");
                HandleDisplay();
                // A full bar may also show an interstitial, under the same countTime threshold as
                // the ad button.
                if (Global.countTime >= 60)
                {
                    SdKOkGamehelper.Instance.playAdInsert();
                    Global.countTime = 0;
                }
                StopCoroutine("startProgress");
                break;
            }
            yield return new WaitForSecondsRealtime(0.05f);
        }
    }

    /// <summary>
    /// Only sets a flag; Update performs the revive on its next frame.
    /// </summary>
    public void Finished()
    {
        resumetag = true;
    }

    /// <summary>
    /// Only the first revive does anything beyond HandleDisplay: it destroys the obstacle returned
    /// by getColliderParent, restores the in-play player panel and marks Global.resumeCount as
    /// used.
    /// </summary>
    private void OnFinishedResume()
    {
        HandleDisplay();
        if (Global.resumeCount == 0)//第0次复活
        {
            Destroy(Camera.main.GetComponent<cameraFollow>().m_Sphere.GetComponent<SphereControl>().getColliderParent());//销毁障碍物
            transform.parent.gameObject.GetComponent<RollyCanvas>().getPlayer().gameObject.SetActive(true);
            transform.parent.gameObject.GetComponent<RollyCanvas>().getPlayer().IsDisplayOpt(false);
            transform.parent.gameObject.GetComponent<RollyCanvas>().getPlayer().IsDisplayBest(false);
            transform.parent.gameObject.GetComponent<RollyCanvas>().getPlayer().IsDisplayBtnPause(true);
            Global.rotateTag = true;
            Global.resumeCount = 1;
            Global.resumeTag = true;
        }
    }

    private void Update()
    {
        if(resumetag)
        {
            OnFinishedResume();
            resumetag = false;
        }
    }
}

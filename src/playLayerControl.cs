/*
 * Drives the in-game HUD layer: the live score, diamond count, pause, restart, back and share
 * buttons, and three power-up countdowns. TimeTick picks a countdown by its duration (2 speed, 3
 * pulse, 5 energy) and starts a coroutine started by name. That coroutine ticks the label down,
 * keeps the sphere's effects and Global flags set while it runs, and undoes them at zero. _count
 * tracks how many countdown labels are visible, and setPos and HandlePos use it to stack them
 * vertically. Restart and back reset the Global counters, then call RollyCanvas.ResetState on the
 * parent, so this object must sit directly under that canvas.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class playLayerControl : MonoBehaviour {
    Button m_btnShare;
    Button m_btnRestart;
    Button m_btnBack;
    Button m_btnPause;

    Text m_txtCurScore;
    Text m_txtBestScore;
    Text m_txtDiamond;
    Text m_txtSpeed;
    Text m_txtPulse;
    Text m_txtEnergy;

    GameObject m_objDiamondGroup;
    GameObject m_objOptGroup;
    GameObject m_objBestGroup;
    GameObject m_speed_up_tip;
    GameObject m_shareNode;

    Button m_btnShareWx;
    Button m_btnShareWxZone;
    Button m_btnShareQq;
    Button m_btnShareQqZone;
    Image m_imgShare;

    /// <summary>
    /// Number sprites drawn with UIAtlasFontNumber. Green and white show the live score, and only
    /// one of them is active at a time; yellow shows the best score.
    /// </summary>
    public GameObject txt_green_ob,txt_white_ob,txt_yellow_ob;

    /// <summary>
    /// Seconds left on each countdown. Each coroutine lowers its own value and stops once it
    /// reaches 0.
    /// </summary>
    float Energy_time;
    float Speed_time;
    float Pulse_time;

  
    /// <summary>
    /// True while the matching countdown is counted in _count, so picking up the same power again
    /// does not count it twice.
    /// </summary>
    bool tag_speed;
    bool tag_energy;
    bool tag_pulse;

    /// <summary>
    /// Number of countdown labels currently shown, from 0 to 3. setPos turns it into a vertical
    /// slot.
    /// </summary>
    int _count=0;

    public cn.sharesdk.unity3d.ShareSDK ssdk;

    // Use this for initialization
    void Awake() 
    {
        InitUI();
        InitTexts();
    }

    void Start() {
        SdkShareHelper.init(ssdk.gameObject);
    }
    /// <summary>
    /// Clears the countdown bookkeeping. It does not stop running coroutines or hide any labels.
    /// </summary>
    public void resetCountAndTag() {
        this._count = 0;
        this.tag_speed = false;
        this.tag_energy = false;
        this.tag_pulse = false;
    }

    void InitUI()
    {
        m_objDiamondGroup = this.transform.Find("Diamond").gameObject;
        m_objOptGroup = this.transform.Find("optGroup").gameObject;
        m_objBestGroup = this.transform.Find("groupBest").gameObject;
        m_speed_up_tip=transform.Find("speed/font_speed").gameObject;

        m_btnShare = this.transform.Find("optGroup/btn_share").GetComponent<Button>();
        m_btnRestart = this.transform.Find("optGroup/btn_restart").GetComponent<Button>();
        m_btnBack = this.transform.Find("optGroup/btn_back").GetComponent<Button>();
        m_btnPause = this.transform.Find("btn_pause").GetComponent<Button>();

        // Clicks are wired through EventTriggerListener rather than Button.onClick.
        EventTriggerListener.Get(m_btnShare.gameObject).onClick = OnShare;
        EventTriggerListener.Get(m_btnRestart.gameObject).onClick = OnReStart;
        EventTriggerListener.Get(m_btnBack.gameObject).onClick = OnBack;
        EventTriggerListener.Get(m_btnPause.gameObject).onClick = OnPause;

        InitShare();
    }

    private void InitShare() {
        m_shareNode = this.transform.Find("shareNode").gameObject;

        m_imgShare= m_shareNode.transform.Find("img_bg/img").GetComponent<Image>();

        m_btnShareWx = m_shareNode.transform.Find("bottom/btn_wx").GetComponent<Button>();
        m_btnShareWxZone = m_shareNode.transform.Find("bottom/btn_wxZone").GetComponent<Button>();
        m_btnShareQq = m_shareNode.transform.Find("bottom/btn_qq").GetComponent<Button>();
        m_btnShareQqZone = m_shareNode.transform.Find("bottom/btn_qqZone").GetComponent<Button>();

        EventTriggerListener.Get(m_btnShareWx.gameObject).onClick = OnWx;
        EventTriggerListener.Get(m_btnShareWxZone.gameObject).onClick = OnWxZone;
        EventTriggerListener.Get(m_btnShareQq.gameObject).onClick = OnQQ;
        EventTriggerListener.Get(m_btnShareQqZone.gameObject).onClick = OnQQZone;
    }

    /// <summary>
    /// Each share button hides the share panel before calling its SdkShareHelper method.
    /// </summary>
    private void OnWx(GameObject ob) {
        m_shareNode.gameObject.SetActive(false);
        SdkShareHelper.WxShare();
    }
    private void OnWxZone(GameObject ob) {
        m_shareNode.gameObject.SetActive(false);
        SdkShareHelper.WxQuanShare();
    }
    private void OnQQ(GameObject ob) {
        m_shareNode.gameObject.SetActive(false);
        SdkShareHelper.QQShare();
    }
    private void OnQQZone(GameObject ob) {
        m_shareNode.gameObject.SetActive(false);
        SdkShareHelper.QQZoneShare();
    }


    private void GetLocalImage()
    {
        // Reads the whole screenshot file saved at ScreenShot.GetScreenShotPath into memory.
        FileStream fs = new FileStream(ScreenShot.GetScreenShotPath(), FileMode.Open, FileAccess.Read);
        fs.Seek(0, SeekOrigin.Begin);
        byte[] bytes = new byte[fs.Length];
        fs.Read(bytes, 0, (int)fs.Length);
        fs.Close();
        fs.Dispose();
        fs = null;
        int width = 800;
        int height = 640;
        //创建texture
        Texture2D texture = new Texture2D(width, height);

        // LoadImage resizes the texture to the decoded image, so the sprite rectangle below uses
        // the real image size, not 800 x 640.
        texture.LoadImage(bytes);
        // Pivot Vector2.zero puts the sprite's origin at its bottom-left corner.
        m_imgShare.sprite = Sprite.Create(texture,
            new Rect(0, 0, texture.width, texture.height),
            Vector2.zero);
		
    }

    /// <summary>
    /// Starts an asynchronous full-screen capture and waits one frame at a time until
    /// ScreenShot.isFinish is set. It then loads the file into m_imgShare and shows the share
    /// panel.
    /// </summary>
    IEnumerator CaptureScreen()
    {
        Rect rect = Rect.zero;
        rect.size = new Vector2(Screen.width, Screen.height);

        ScreenShot.CaptureScreenshotAsync(rect, ScreenShot.GetScreenShotPath(), this);

        Debug.Log("Application.persistentDataPath:" + ScreenShot.GetScreenShotPath());

        while (!ScreenShot.isFinish)
        {
            yield return new WaitForEndOfFrame();
        }

        if (ScreenShot.isFinish)
        {
            GetLocalImage();

            m_shareNode.SetActive(true);
        }
    }   

    private void OnShare(GameObject go) {
       
        SdKOkGamehelper.Instance.Share();

    }

    /// <summary>
    /// Returns to the begin screen. It zeroes the score and diamond Globals, clears effects and
    /// labels, resets main control and hides this layer, then ResetState rebuilds the begin state.
    /// Hiding the layer runs OnDisable, which sets _count to 0.
    /// </summary>
    public void OnBack(GameObject go)
    {
        Global.resumeDia = 0;
        Global.count = 0;
        Global.score = 0;
        Global.gCount = 0;

        this.transform.parent.GetComponent<RollyCanvas>().m_plane_1.GetComponent<ChuChangEffect>().setGuangDisable();

        this.transform.parent.GetComponent<RollyCanvas>().m_sphere.GetComponent<SphereControl>().effect_hudun_bao.SetActive(false);
        getSpeedTip().SetActive(false);

        transform.parent.GetComponent<RollyCanvas>().getMainControl().resetMain();

        this.transform.gameObject.SetActive(false);      

        Global.moveCount = 0;
        Global.diamond_count = 0;

        m_txtCurScore.text = "0";
        SetDiamond(0);

        transform.parent.gameObject.GetComponent<RollyCanvas>().ResetState();
    }

    /// <summary>
    /// Each time the layer is shown, the white score starts at 0 and the green one is hidden.
    /// </summary>
    void OnEnable() {
        SetWhiteScore(0);
    }

    /// <summary>
    /// Best-score digits use width 65 and 23 as SetNumber's second argument, smaller than the live
    /// score's 81 and 30.
    /// </summary>
    void SetYellowScore(int num) {
        txt_yellow_ob.GetComponent<UIAtlasFontNumber>().m_fontWidth = 65;
        txt_yellow_ob.GetComponent<UIAtlasFontNumber>().SetNumber(num, 23, false);        
    }

    void SetGreenScore(int num)
    {
        txt_green_ob.SetActive(true);
        txt_white_ob.SetActive(false);

        txt_green_ob.GetComponent<UIAtlasFontNumber>().m_fontWidth = 81;
        txt_green_ob.GetComponent<UIAtlasFontNumber>().SetNumber(num, 30, true);
    }

    void SetWhiteScore(int num) {
        txt_green_ob.SetActive(false);
        txt_white_ob.SetActive(true);

        txt_white_ob.GetComponent<UIAtlasFontNumber>().m_fontWidth = 81;
        txt_white_ob.GetComponent<UIAtlasFontNumber>().SetNumber(num, 30, true);
    }

    public GameObject getSpeedTip() {
        return m_speed_up_tip;
    }

    /// <summary>
    /// Maps a slot to a local y of 315 - (slot - 1) * 150. Slot 1 gives 315, slot 2 gives 165, slot
    /// 3 gives 15 and slot 0 gives 465; x is fixed at -30.
    /// </summary>
    void setPos(GameObject ob,int _index) {
        float fy = 315f - ((_index - 1) * 150f);
        ob.transform.localPosition = new Vector3(-30, fy, 0);
    }

    private void InitTexts()
    {
        m_txtCurScore = this.transform.Find("CurrentScore").GetComponent<Text>();
        m_txtDiamond = this.transform.Find("Diamond/txt_diamond").GetComponent<Text>();
        m_txtSpeed = this.transform.Find("GroupTime/SpeedTime").GetComponent<Text>();
        m_txtPulse = this.transform.Find("GroupTime/PulseTime").GetComponent<Text>();
        m_txtEnergy = this.transform.Find("GroupTime/EnergyTime").GetComponent<Text>();
    }

    void IsdisplayNewRecord(bool _bTag)
    {
        m_objBestGroup.transform.Find("new_record").gameObject.SetActive(_bTag);
    }    

    public void IsDisplayOpt(bool _bTag)
    {
        m_objOptGroup.SetActive(_bTag);
    }

    public void IsDisplayBtnPause(bool _bTag) {
        m_btnPause.gameObject.SetActive(_bTag);
    }

    public void IsDisplayDiamond(bool _bTag)
    {
        m_objDiamondGroup.gameObject.SetActive(_bTag);
    }

    public void IsDisplayTime(bool _bTag)
    {
        m_txtSpeed.gameObject.SetActive(_bTag);
        m_txtPulse.gameObject.SetActive(_bTag);
        m_txtEnergy.gameObject.SetActive(_bTag);
    }

    /// <summary>
    /// The best score is recomputed only when the group is shown.
    /// </summary>
    public void IsDisplayBest(bool _bTag)
    {
        m_objBestGroup.gameObject.SetActive(_bTag);

        if (_bTag == false)
            return;

        SetBestScore();
    }

    //是否显示加速,脉冲，能量倒计时
    public void TimeTick(float time)
    {
        // The duration selects the power: 2 is speed, 3 is pulse, 5 is energy. Any other value
        // changes nothing.
        if (time == 2f)
        {
            // Stopping by name first means a repeated pickup restarts the countdown at full time
            // instead of running two coroutines. StopCoroutine with a string only stops coroutines
            // started with a string, which is why StartCoroutine below also passes the name.
            StopCoroutine("cor_tick_Speed");
            Speed_time = time;
            m_txtSpeed.gameObject.SetActive(true);
            m_txtSpeed.text = string.Format("{0:F2}", Speed_time);

            if (tag_speed == false) {
                tag_speed = true;
                _count += 1;
            }           

            // The new label takes the last slot; for example, a second active power gets slot 2 at
            // y 165. HandlePos then reorders every visible label.
            setPos(m_txtSpeed.gameObject, _count);

            HandlePos();

            StartCoroutine("cor_tick_Speed");
        }

        if (time == 3f)
        {
            StopCoroutine("cor_tick_Pulse");
            Pulse_time = time;
            m_txtPulse.gameObject.SetActive(true);
            m_txtPulse.text = string.Format("{0:F2}", Pulse_time);

            if (tag_pulse == false) {
                tag_pulse = true;
                _count += 1;
            }

            setPos(m_txtPulse.gameObject, _count);

            HandlePos();

            StartCoroutine("cor_tick_Pulse");
        }

        if (time == 5f)
        {
            StopCoroutine("cor_tick_Energy");

            Energy_time = time;
            m_txtEnergy.gameObject.SetActive(true);
            m_txtEnergy.text = string.Format("{0:F2}", Energy_time);

            if (tag_energy == false) {
                tag_energy = true;
                _count += 1;
            }

            setPos(m_txtEnergy.gameObject, _count);

            HandlePos();

            StartCoroutine("cor_tick_Energy");
        }
    }

    IEnumerator cor_tick_Energy()
    {
        while (Energy_time > 0)
        {
            // Each pass subtracts 0.017 × deltaTime × 60, which is 0.017 at 60 fps. From 5, the
            // energy timer needs about 295 passes, each waiting at least 0.01 s of real time.
            Energy_time -= 0.017f * Time.deltaTime * 60;
            m_txtEnergy.text = string.Format("{0:F2}", Energy_time);
            this.transform.parent.GetComponent<RollyCanvas>().m_sphere.GetComponent<SphereControl>().energy_effect.SetActive(true);
            // Global.colliderTag and the energy effect are reasserted on every pass and restored
            // only when the countdown ends.
            Global.colliderTag = false;

            if (Energy_time <= 0)
            {
                Global.colliderTag = true;
                this.transform.parent.GetComponent<RollyCanvas>().m_sphere.GetComponent<SphereControl>().energy_effect.SetActive(false);
                this.transform.parent.GetComponent<RollyCanvas>().m_sphere.GetComponent<SphereControl>().effect_hudun_bao.SetActive(false);
                // The shield effect is switched off and back on, leaving it active after energy
                // ends.
                this.transform.parent.GetComponent<RollyCanvas>().m_sphere.GetComponent<SphereControl>().effect_hudun_bao.SetActive(true);

                Energy_time = 0;
                m_txtEnergy.gameObject.SetActive(false);                

                // The guard keeps _count from going below 0, for example after OnDisable has
                // already reset it.
                if (_count > 0) {
                    _count -= 1;
                }

                tag_energy = false;

                // Parks the hidden label at the slot of the remaining count. HandlePos then
                // repacks the labels that are still visible.
                setPos(m_txtEnergy.gameObject, _count);

                HandlePos();

                StopCoroutine("cor_tick_Energy");

                break;
            }

            yield return new WaitForSecondsRealtime(0.01f);
        }
    }

    IEnumerator cor_tick_Pulse()
    {
        while (Pulse_time > 0)
        {
            Pulse_time -= 0.017f * Time.deltaTime * 60;
            m_txtPulse.text = string.Format("{0:F2}", Pulse_time);
            this.transform.parent.GetComponent<RollyCanvas>().m_sphere.GetComponent<SphereControl>().pluse_effect.SetActive(true);
            // Pulse holds Global.rotateTag false while it runs and sets it back to true at the
            // end.
            Global.rotateTag = false;

            if (Pulse_time <= 0)
            {
                Global.rotateTag = true;
                this.transform.parent.GetComponent<RollyCanvas>().m_sphere.GetComponent<SphereControl>().pluse_effect.SetActive(false);
                Pulse_time = 0;
                m_txtPulse.gameObject.SetActive(false);

                if (_count > 0)
                    _count -= 1;

                tag_pulse = false;
                setPos(m_txtPulse.gameObject, _count);

                HandlePos();

                StopCoroutine("cor_tick_Pulse");

                break;
            }

            yield return new WaitForSecondsRealtime(0.01f);
        }
    }

    IEnumerator cor_tick_Speed()
    {
        while (Speed_time > 0)
        {
            Speed_time -= 0.017f * Time.deltaTime * 60;
            // Called on every pass so the camera keeps its boosted speed. resetSpeed restores it
            // when the timer ends.
            Camera.main.GetComponent<cameraFollow>().setCameraSpeed();

            this.transform.parent.GetComponent<RollyCanvas>().m_sphere.GetComponent<SphereControl>().jiasu_qiliu.SetActive(true);
            this.transform.parent.GetComponent<RollyCanvas>().m_sphere.GetComponent<SphereControl>().speed_effect.SetActive(true);

            m_txtSpeed.text = string.Format("{0:F2}", Speed_time);

            if (Speed_time <= 0)
            {
                this.transform.parent.GetComponent<RollyCanvas>().m_sphere.GetComponent<SphereControl>().jiasu_qiliu.SetActive(false);
                this.transform.parent.GetComponent<RollyCanvas>().m_sphere.GetComponent<SphereControl>().speed_effect.SetActive(false);

                Debug.Log("cor_tick_Speed");
                Speed_time = 0;
                Camera.main.GetComponent<cameraFollow>().resetSpeed();
                m_txtSpeed.gameObject.SetActive(false);

                if (_count > 0)
                    _count -= 1;              

                tag_speed = false;
                setPos(m_txtSpeed.gameObject, _count);

                HandlePos();

                StopCoroutine("cor_tick_Speed");
                break;
            }
            yield return new WaitForSecondsRealtime(0.01f);
        }
    }

    public bool getSpeedTag() {
        return tag_speed;
    }

    public bool getEnergyTag()
    {
        return tag_energy;
    }

    public void setEnergyTag(bool tag)
    {
        tag_energy = tag;
    }


    void FixedUpdate() { 
    
    }

    /// <summary>
    /// Redraws only when Global.score is above 0, using the green font while a speed countdown is
    /// counted. A score of 0 leaves what OnEnable drew.
    /// </summary>
    void Update() {

        if (Global.score > 0)
        {            
            if (tag_speed == false)
            {
                SetWhiteScore(Global.score);
            }
            else {
                SetGreenScore(Global.score);
            }
        }

    }

    public void SetDiamond(int count)
    {
        m_txtDiamond.text = string.Format("{0}",count);
    }

    /// <summary>
    /// PlayerPrefs.GetInt returns 0 when HisScore was never saved, so any positive first score
    /// counts as a record. For example, with 120 stored, a score of 150 shows the new-record mark
    /// and saves and draws 150, while a score of 100 draws 120. A tie is not a record.
    /// </summary>
    public void SetBestScore()
    {
        int nHisScore = PlayerPrefs.GetInt("HisScore");
        if (nHisScore < Global.score)
        {
            IsdisplayNewRecord(true);
            PlayerPrefs.SetInt("HisScore", Global.score);
            SetYellowScore(Global.score);
        }
        else
        {
            IsdisplayNewRecord(false);
            SetYellowScore(nHisScore);
        }
    }

    /// <summary>
    /// Performs the same reset as OnBack up to ResetState, which hides this layer, shows the begin
    /// layer, sets m_down false and Global.runTag false. The lines after it undo that: they hide
    /// the begin layer, start the sphere with m_down true, set runTag and re-show this layer and
    /// its pause button. Doing these before ResetState would let it overwrite them.
    /// </summary>
    public void OnReStart(GameObject go)
    {
        Global.resumeDia = 0;
        Global.count = 0;
        Global.score = 0;
        Global.gCount = 0;

        this.transform.parent.GetComponent<RollyCanvas>().m_plane_1.GetComponent<ChuChangEffect>().setGuangDisable();

        this.transform.parent.GetComponent<RollyCanvas>().m_sphere.GetComponent<SphereControl>().effect_hudun_bao.SetActive(false);
        getSpeedTip().SetActive(false);

        transform.parent.GetComponent<RollyCanvas>().getMainControl().resetMain();

        m_objOptGroup.SetActive(false);
        m_objBestGroup.SetActive(false);

        Global.moveCount = 0;
        Global.diamond_count = 0;

        m_txtCurScore.text = "0";
        SetDiamond(0);

        transform.parent.gameObject.GetComponent<RollyCanvas>().ResetState();
        transform.parent.gameObject.GetComponent<RollyCanvas>().getBeginer().gameObject.SetActive(false);
        transform.parent.gameObject.GetComponent<RollyCanvas>().m_sphere.GetComponent<SphereControl>().setGameStart(true);
        transform.parent.gameObject.GetComponent<RollyCanvas>().m_sphere.GetComponent<SphereControl>().m_down = true;

        Global.runTag = true;

        m_btnPause.gameObject.SetActive(true);
        transform.gameObject.SetActive(true);
    }

    /// <summary>
    /// Freezes play by turning rotation and collisions off through Global flags and stopping the
    /// sphere. It then shows the pause layer and calls its OnPause with null.
    /// </summary>
    private void OnPause(GameObject go) {

        Global.rotateTag = false;
        transform.parent.gameObject.GetComponent<RollyCanvas>().getPause().SetActive(true);
        transform.parent.gameObject.GetComponent<RollyCanvas>().m_sphere.GetComponent<SphereControl>().setGameStart(false);
        transform.parent.gameObject.GetComponent<RollyCanvas>().m_sphere.GetComponent<SphereControl>().m_down = false;        
        Global.colliderTag = false;

        transform.parent.gameObject.GetComponent<RollyCanvas>().getPause().GetComponent<pauseLayerControl>().OnPause(null);
    }

    public void setPauseBgPos() {
        m_btnPause.transform.Find("img_lan").localPosition = new Vector3(-90f, -5f, 0f);
    }

    /// <summary>
    /// Re-slots the visible labels after any change. With one label, it goes to slot 1. With two,
    /// each active pair is compared and the one higher in world y takes slot 1, so their order is
    /// kept. With three, the order is fixed as pulse, speed, energy. For example, if speed in slot
    /// 1 ends while energy is in slot 2, _count drops to 1 and energy moves to y 315.
    /// </summary>
    void HandlePos() {

        if (_count == 1)
        {
            if (m_txtSpeed.gameObject.activeSelf)
            {
                setPos(m_txtSpeed.gameObject, 1);
            }

            if (m_txtPulse.gameObject.activeSelf)
            {
                setPos(m_txtPulse.gameObject, 1);
            }

            if (m_txtEnergy.gameObject.activeSelf)
            {
                setPos(m_txtEnergy.gameObject, 1);
            }
        }
        else if (_count == 2) {

            HandlePosCompare(m_txtSpeed.gameObject, m_txtPulse.gameObject);
            HandlePosCompare(m_txtPulse.gameObject, m_txtEnergy.gameObject);
            HandlePosCompare(m_txtSpeed.gameObject, m_txtEnergy.gameObject);
        }
        else if (_count == 3) {
            setPos(m_txtPulse.gameObject, 1);
            setPos(m_txtSpeed.gameObject, 2);
            setPos(m_txtEnergy.gameObject, 3);
        }
    }

    /// <summary>
    /// Does nothing unless both labels are active. When they are at equal height, the first
    /// argument takes slot 1.
    /// </summary>
    void HandlePosCompare(GameObject ob_1,GameObject ob_2) {
        if (ob_1.activeSelf == true && ob_2.activeSelf == true)
        {
            if (ob_1.transform.position.y >= ob_2.transform.position.y)
            {
                setPos(ob_1, 1);
                setPos(ob_2, 2);
            }
            else
            {
                setPos(ob_1, 2);
                setPos(ob_2, 1);
            }
        }
    }

    /// <summary>
    /// Deactivating the object stops its coroutines, but only _count is reset here. The tag flags
    /// keep their values until resetCountAndTag runs.
    /// </summary>
    private void OnDisable() {
        _count = 0;
    }

}

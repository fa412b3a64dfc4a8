/*
 * Drives the player craft around a circle of radius 0.32 from horizontal swipes (mouse in the
 * editors, first touch on iPhone and Android), starts the run on the first input inside a screen
 * band, and reacts to trigger hits. Pickups found by object name call TimeTick on the
 * playLayerControl panel, count diamonds and play sounds. An obstacle hit stops input and banks
 * diamonds into PlayerPrefs; 0.7 seconds later it hands over to the stop panel and deactivates
 * this object. State is shared through Global's static flags and counters and the RollyCanvas
 * panels reached from m_canvas.
 */
using UnityEngine;

public class SphereControl : MonoBehaviour
{
    /// <summary>
    /// Sounds are picked by index: 0 diamond, 1 the sqw_leidian pickup, 2 the Box002 pickup, 3 the
    /// sqw_jt pickup, 4 death, 5 a rise of Global.count; the array needs at least six clips.
    /// </summary>
    public AudioClip[] effectAudio;
    AudioSource audio_source;
    /// <summary>
    /// Swipe tracking in screen pixels: m_startPos is the previous pointer sample and is advanced
    /// to m_endPos after each step, so each step measures only the movement since the last one.
    /// </summary>
    Vector2 m_endPos;
    Vector3 m_startPos = new Vector3(0, -0.32f, -0.46f);
    Vector3 m_centerPos = Vector3.zero;
    /// <summary>
    /// True while the pointer is held, or on devices after a touch begins or ends inside the band;
    /// cleared on death so no further swipes are taken.
    /// </summary>
    public bool m_down;
    /// <summary>
    /// Bottom and top of the screen-space band, in pixels, where input is accepted; refreshed every
    /// physics step by countPos.
    /// </summary>
    float posY, posY_1;
    /// <summary>
    /// Last Global.count value that has already played its sound.
    /// </summary>
    int m_lastCount;

    /// <summary>
    /// Position on the circle in degrees. At -90 the craft sits at (0, -0.32), directly below the
    /// centre, and setPosition gives the parent a z-rotation of 0.
    /// </summary>
    float m_angle = -90;
    /// <summary>
    /// Cleared by setGameStart(false) on an obstacle hit; while false, FingerSwipe returns at once
    /// on every platform.
    /// </summary>
    bool m_gameStart = true;
    float radius = 0.32f;
    public GameObject m_canvas;
    public Camera c;
    /// <summary>
    /// Screen positions of the flag objects, computed once in Start and used by countPos as the
    /// band limits.
    /// </summary>
    Vector3 screen, screen_1;

    public GameObject energy_effect;
    public GameObject pluse_effect;
    public GameObject speed_effect;
    public GameObject dead_effect;
    public GameObject jiasu_qiliu;

    public GameObject effect_hudun_bao;
    public GameObject effect_reward_speed_up;

    /// <summary>
    /// Grandparent of the last obstacle collider hit. It stays null until the first hit;
    /// stopLayerControl destroys the object returned by getColliderParent on a revive.
    /// </summary>
    GameObject m_colliderObj;

    GameObject m_fj;

    private void Awake()
    {
        // Looked up in Awake because OnEnable, which Unity runs after Awake, already needs it.
        m_fj = transform.Find("feixingqi_01").gameObject;
    }

    // Start is called before the first frame update
    void Start()
    {
        m_fj.SetActive(true);
        audio_source = this.gameObject.GetComponent<AudioSource>();
        // Mute is stored as an int preference: any non-zero value mutes, and a missing key reads
        // as 0.
        audio_source.mute = System.Convert.ToBoolean(PlayerPrefs.GetInt("mute"));
        GameObject obj_flag = GameObject.Find("GameObjectFlag");
        GameObject obj_flag1 = GameObject.Find("GameObjectFlag_1");
        GameObject obj_flag2 = GameObject.Find("GameObjectFlag_2");
        // The flags' world positions are projected through camera c only here, so the band limits
        // stay as computed at Start.
        screen=(c.WorldToScreenPoint(obj_flag.transform.position));
        screen_1 = (c.WorldToScreenPoint(obj_flag1.transform.position));
        setFj();
    }

    /// <summary>
    /// Runs again whenever the deactivation done in DisableObj is undone, so a revived craft is
    /// shown and its angle returns to -90. The transform itself only moves on the next setPosition
    /// call.
    /// </summary>
    private void OnEnable()
    {
        m_fj.SetActive(true);
        m_angle = -90;
    }

    public GameObject getFj()
    {
        return m_fj;
    }

    /// <summary>
    /// Parses a string of the form prefix_R_G_B with 0-255 channels, ignoring the first part:
    /// 'rgb_255_128_0' gives (1, 0.502, 0, 1). Fewer than four parts or a non-numeric channel
    /// throws.
    /// </summary>
    Color splitString(string rgbString)
    {
        string[] rgb = rgbString.Split('_');
        return new Color(float.Parse(rgb[1]) / 255f, float.Parse(rgb[2]) / 255f, float.Parse(rgb[3]) / 255f, 1f);
    }

    void setFj()
    {
        // With no saved material route, the scene's own material is left unchanged.
        string mat_name = PlayerPrefs.GetString("mat_route");
        if(mat_name == null || mat_name == string.Empty)
        {
            return;
        }
        SetMaterialByName(mat_name);
        string mat_type = PlayerPrefs.GetString("mat_type");
        // A type containing 'rgb_' is a colour spec for splitString; anything else is a texture
        // name under the Resources path sprite/airplane.
        if (mat_type.Contains("rgb_"))
        {
            //改变颜色
            setAirPlaneColor(splitString(mat_type));
        }
        else
        {
            //改变贴图
            Texture sourceTex = Resources.Load("sprite/airplane/" + mat_type, typeof(Texture)) as Texture;
            // Resources.Load returns null for a missing texture, and that null is assigned as the
            // main texture.
            setAirPlaneTexture(sourceTex);
        }
    }

    /// <summary>
    /// Builds a fresh material from the named resource, carrying over the current main texture when
    /// it has one, so the shared asset is not edited.
    /// </summary>
    public void SetMaterialByName(string matName)
    {
        Renderer renderer = m_fj.GetComponent<Renderer>();
        Material loadSource = Resources.Load<Material>(matName);
        Material sourceMats = renderer.sharedMaterial;//获取原始材质的shader和属性  
        Material newMat = new Material(loadSource);
        //将原始材质球像贴图拷贝到新的shader贴图  
        if (newMat.HasProperty("_MainTex"))
        {
            newMat.SetTexture("_MainTex", sourceMats.GetTexture("_MainTex"));
        }
        // Assigning renderer.material gives this renderer its own material instance, so later
        // colour and texture changes do not touch the loaded asset.
        renderer.material = newMat; //替换成新的材质
    }

    public void setAirPlaneTexture(Texture tx)
    {
        // Writes through sharedMaterial, so every renderer sharing that material changes too;
        // after SetMaterialByName, that material is the instance created there.
        m_fj.GetComponent<MeshRenderer>().sharedMaterial.mainTexture = tx;
    }

    public void setAirPlaneColor(Color _color)
    {
        // The shader must expose a '_color' property; reading renderer.material creates a
        // per-renderer copy if one does not yet exist.
        m_fj.GetComponent<Renderer>().material.SetVector("_color",_color);
    }

    public void setFjActive()
    {
        m_fj.SetActive(true);
    }

    /// <summary>
    /// Lets the next rise of Global.count above zero be heard again.
    /// </summary>
    public void resetLastCount()
    {
        m_lastCount = 0;
    }

    // Update is called once per frame
    void Update()
    {
        // Re-read every frame so a mute toggle made elsewhere takes effect immediately.
        audio_source.mute = System.Convert.ToBoolean(PlayerPrefs.GetInt("mute"));
        // Plays the sound each time Global.count rises past the last value seen; DeadHandle and
        // resetLastCount reset the counters to zero so later rises are heard again.
        if (Global.count > m_lastCount)
        {
            audio_source.clip = effectAudio[5];
            audio_source.Play();
            m_lastCount = Global.count;
        }
    }
    private void LateUpdate()
    {
    }

    private void FixedUpdate()
    {
        // The band is refreshed before input is read, so a touch is tested against the current
        // panel state.
        countPos();

        FingerSwipe();
    }

    /// <summary>
    /// 计算i-vs按钮范围
    /// </summary>
    void countPos()
    {
        // While the beginner panel is showing, input counts only between the two flag heights;
        // otherwise the band of 0 to 10000 pixels lets almost any touch through.
        if (m_canvas.GetComponent<RollyCanvas>().getBeginer().gameObject.activeSelf)
        {
            posY = screen.y;
            posY_1 = screen_1.y;
        }
        else
        {
            posY = 0;
            posY_1 = 10000;
        }
    }

    public void resetPos()
    {
        // Clears the parent's rotation and tilts the craft -105 degrees on x; m_angle and the
        // circle position are not reset here.
        transform.parent.eulerAngles = Vector3.zero;
        transform.eulerAngles = new Vector3(-105, 0, 0);
    }

    /// <summary>
    ///手指触屏刷动事件
    /// </summary>
    void FingerSwipe()
    {
        // Editor path: the left mouse button stands in for a touch.
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            if (!m_gameStart)
            {
                return;
            }
            if (m_gameStart)//判断是否死亡
            {
                Debug.Log("FingerSwipe");
                if (Input.GetMouseButtonDown(0))//电脑测试模式
                {
                    m_down = true;
                    m_startPos = Input.mousePosition;
                }
                else if (!Input.GetMouseButton(0))
                {
                    m_down = false;
                }
            }
            if (m_down)
            {
                // Any held press inside the band starts the run: it sets Global.runTag, swaps the
                // beginner panel for the player panel and shows only the pause button. This
                // repeats each physics step while held, setting the same state.
                if (Input.mousePosition.y > posY && Input.mousePosition.y < posY_1)//游戏刚开始，首次点击屏幕
                {
                    Global.runTag = true;
                    m_canvas.GetComponent<RollyCanvas>().getBeginer().gameObject.SetActive(false);
                    m_canvas.GetComponent<RollyCanvas>().getPlayer().gameObject.SetActive(true);
                    m_canvas.GetComponent<RollyCanvas>().getPlayer().GetComponent<playLayerControl>().IsDisplayBest(false);
                    m_canvas.GetComponent<RollyCanvas>().getPlayer().GetComponent<playLayerControl>().IsDisplayOpt(false);
                    m_canvas.GetComponent<RollyCanvas>().getPlayer().GetComponent<playLayerControl>().IsDisplayBtnPause(true);
                }
            }
            if (m_down && m_gameStart)
            {
                if (Input.mousePosition.y > posY && Input.mousePosition.y < posY_1)
                {
                    m_endPos = Input.mousePosition;
                    // Three pixels of horizontal movement turn the craft one degree: dragging from
                    // x 300 to 330 adds 10 to m_angle. Moves of one pixel or less are dropped, and
                    // because m_startPos still advances below, they do not accumulate.
                    if (m_startPos.x - m_endPos.x > 1f)
                    {
                        m_angle -= (m_startPos.x - m_endPos.x) / 3;
                        setPosition();
                    }
                    if (m_endPos.x - m_startPos.x > 1f)
                    {
                        m_angle += (m_endPos.x - m_startPos.x) / 3;
                        setPosition();
                    }
                    m_startPos = m_endPos;
                }
            }
        }
        // Device path, reading only the first touch.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            if (!m_gameStart)
            {
                return;
            }

            if (m_gameStart && Input.touchCount > 0)//判断是否死亡
            {
                // Lifting a finger inside the band does one of two things. If Global.login is
                // false, it triggers SDK initialisation and returns without starting; otherwise it
                // starts the run.
                if (Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    if (Input.GetTouch(0).position.y > posY && Input.GetTouch(0).position.y < posY_1)
                    {
                        m_down = true;
                        if (!Global.login)
                        {
                            Debug.Log("Global.login:" + Global.login);
                            SdKOkGamehelper.Instance.init();
                            return;
                        }
                        else if (m_gameStart)//判断是否死亡
                        {
                            if (Input.GetTouch(0).position.y > posY && Input.GetTouch(0).position.y < posY_1)//游戏刚开始，首次点击屏幕
                            {
                                if (Global.login)
                                {
                                    Global.runTag = true;
                                    m_canvas.GetComponent<RollyCanvas>().getBeginer().gameObject.SetActive(false);
                                    m_canvas.GetComponent<RollyCanvas>().getPlayer().gameObject.SetActive(true);
                                    m_canvas.GetComponent<RollyCanvas>().getPlayer().GetComponent<playLayerControl>().IsDisplayBest(false);
                                    m_canvas.GetComponent<RollyCanvas>().getPlayer().GetComponent<playLayerControl>().IsDisplayOpt(false);
                                    m_canvas.GetComponent<RollyCanvas>().getPlayer().GetComponent<playLayerControl>().IsDisplayBtnPause(true);
                                }
                            }
                        }
                    }
                }
            }

            if (m_gameStart && Input.touchCount > 0)//判断是否死亡
            {
                if (Input.GetTouch(0).position.y > posY && Input.GetTouch(0).position.y < posY_1)
                {
                    // A new touch start is only recorded inside the band; before login it triggers
                    // SDK initialisation instead of play.
                    if (Input.GetTouch(0).phase == TouchPhase.Began)
                    {
                        m_down = true;
                        m_startPos = Input.GetTouch(0).position;
                        if (!Global.login)
                        {
                            Debug.Log("Global.login1111:" + Global.login);
                            SdKOkGamehelper.Instance.init();
                            return;
                        }
                    }
                    else if (Input.GetTouch(0).phase == TouchPhase.Moved && m_down && Global.login)
                    {
                        // Moving a held finger while logged in starts the run and rotates the
                        // craft with the same three-pixels-per-degree rule as the editor path.
                        Global.runTag = true;
                        m_canvas.GetComponent<RollyCanvas>().getBeginer().gameObject.SetActive(false);
                        m_canvas.GetComponent<RollyCanvas>().getPlayer().gameObject.SetActive(true);
                        m_canvas.GetComponent<RollyCanvas>().getPlayer().GetComponent<playLayerControl>().IsDisplayBest(false);
                        m_canvas.GetComponent<RollyCanvas>().getPlayer().GetComponent<playLayerControl>().IsDisplayOpt(false);
                        m_canvas.GetComponent<RollyCanvas>().getPlayer().GetComponent<playLayerControl>().IsDisplayBtnPause(true);
                        m_endPos = Input.GetTouch(0).position;
                        if (m_startPos.x - m_endPos.x > 1f)
                        {
                            m_angle -= (m_startPos.x - m_endPos.x) / 3;
                            setPosition();
                        }
                        if (m_endPos.x - m_startPos.x > 1f)
                        {
                            m_angle += (m_endPos.x - m_startPos.x) / 3;
                            setPosition();
                        }
                        m_startPos = m_endPos;
                    }
                }
            }
        }
    }

    void setPosition()
    {
        // The parent turns to m_angle + 90 on z, so at -90 it has no rotation. The position uses
        // 3.14 for pi: angle 0 gives (0.32, 0) and angle 90 about (0, 0.32); z keeps its value.
        transform.parent.eulerAngles = new Vector3(0, 0, m_angle + 90);
        float x = m_centerPos.x + radius * Mathf.Cos(m_angle * 3.14f / 180);
        float y = m_centerPos.y + radius * Mathf.Sin(m_angle * 3.14f / 180);
        transform.position = new Vector3(x, y, transform.position.z);
        // Counts each applied swipe step, at most one per physics step, since the two direction
        // checks exclude each other.
        Global.moveCount++;
    }

    public GameObject getColliderParent()
    {
        return m_colliderObj;
    }

    /// <summary>
    /// Triggers are told apart by object name. Each pickup counts only while its named child still
    /// exists; that child is destroyed on pickup, so a second contact only re-enables the matching
    /// effect child.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        //碰撞
        if (other.name == "xwcj_cj_p_01" || other.name == "xwcj_cj_p_001")
        {
            // Global.colliderTag is tied to m_gameStart by setGameStart, so obstacles only kill
            // during an active run and a second hit during the same death is ignored.
            if (Global.colliderTag)
            {
                setGameStart(false);
                m_down = false;
                m_fj.SetActive(false);
                // Turning the effect off and then on restarts it even if it is still playing; the
                // pickup effects below use the same pattern.
                dead_effect.SetActive(false);
                dead_effect.SetActive(true);
                // The obstacle's root is taken as the collider's grandparent, so the hierarchy
                // must be at least that deep.
                m_colliderObj = other.transform.parent.parent.gameObject;
                DeadHandle();
            }
        }

        if (other.name == "Box002")
        {
            Debug.Log("Energy");
            if (other.gameObject.transform.Find("sqw_fangkuai") != null)
            {
                energy_effect.SetActive(false);
                energy_effect.SetActive(true);
                Destroy(other.gameObject.transform.Find("sqw_fangkuai").gameObject);
                // TimeTick receives 5 here, 3 for sqw_leidian and 2 for sqw_jt.
                m_canvas.GetComponent<RollyCanvas>().getPlayer().GetComponent<playLayerControl>().TimeTick(5f);
                audio_source.clip = effectAudio[2];
                audio_source.Play();
            }
            if (other.gameObject.transform.Find("chufa_hudun")!=null)
            {
                other.gameObject.transform.Find("chufa_hudun").gameObject.SetActive(true);
            }
        }
        //收集闪电 =星球加速
        if (other.name == "sqw_leidian")
        {
            if (other.gameObject.transform.Find("sqw_leidian") != null)
            {
                pluse_effect.SetActive(false);
                pluse_effect.SetActive(true);
                m_canvas.GetComponent<RollyCanvas>().getPlayer().GetComponent<playLayerControl>().TimeTick(3f);
                Debug.Log("Pulse");
                Destroy(other.gameObject.transform.Find("sqw_leidian").gameObject);
                audio_source.clip = effectAudio[1];
                audio_source.Play();
            }
            if (other.gameObject.transform.Find("chufa_shandian") != null)
            {
                other.gameObject.transform.Find("chufa_shandian").gameObject.SetActive(true);
            }
        }

        //碰箭头倍速
        if (other.name == "sqw_jt")
        {
            if (other.gameObject.transform.Find("sqw_jiantou") != null)
            {
                speed_effect.SetActive(false);
                speed_effect.SetActive(true);
                jiasu_qiliu.SetActive(false);
                jiasu_qiliu.SetActive(true);
                m_canvas.GetComponent<RollyCanvas>().getPlayer().GetComponent<playLayerControl>().TimeTick(2f);
                Destroy(other.gameObject.transform.Find("sqw_jiantou").gameObject);
                Debug.Log("SpeedUp");
                audio_source.clip = effectAudio[3];
                audio_source.Play();
            }
            if (other.gameObject.transform.Find("chufa_jiasu") != null)
            {
                other.gameObject.transform.Find("chufa_jiasu").gameObject.SetActive(true);
            }
        }

        //收集钻石
        if (other.name == "sqw_zuanshi")
        {
            if (other.gameObject.transform.Find("sqw_zuanshi") != null)
            {
                // Global.diamond_count is this run's tally; it is banked into PlayerPrefs only in
                // DeadHandle.
                Global.diamond_count+=1;
                Debug.Log("Diamond");
                m_canvas.GetComponent<RollyCanvas>().getPlayer().GetComponent<playLayerControl>().SetDiamond(Global.diamond_count);
                Destroy(other.gameObject.transform.Find("sqw_zuanshi").gameObject);
                audio_source.clip = effectAudio[0];
                audio_source.Play();
            }
            if (other.gameObject.transform.Find("chufa_zs")!=null)
            {
                other.gameObject.transform.Find("chufa_zs").gameObject.SetActive(true);
            }
        }
    }

    void DeadHandle()
    {
        Global.count = 0;
        stopAllEffects();
        // Banks this run's diamonds minus Global.resumeDia: with 40 stored, 12 collected and
        // resumeDia 5, the saved value becomes 47.
        PlayerPrefs.SetInt("Diamond", PlayerPrefs.GetInt("Diamond") + (Global.diamond_count - Global.resumeDia));
        m_angle = -90;
        m_canvas.GetComponent<RollyCanvas>().getPlayer().GetComponent<playLayerControl>().IsDisplayBtnPause(false);
        m_canvas.GetComponent<RollyCanvas>().getPlayer().GetComponent<playLayerControl>().IsDisplayTime(false);
        audio_source.clip = effectAudio[4];
        audio_source.Play();
        // Invoked by name, so the string must keep matching DisableObj; the 0.7 s delay lets the
        // death effect and sound play before the panels change.
        Invoke("DisableObj", 0.7f);
    }

    /// <summary>
    /// On the first death (Global.resumeCount 0), the stop panel opens with its unlock and
    /// countdown sequence; once a revive has been used, it goes straight to HandleDisplay. The
    /// global run flags are then cleared and this object is deactivated, so OnEnable runs on the
    /// next activation.
    /// </summary>
    void DisableObj()
    {
        dead_effect.SetActive(false);
        if (Global.resumeCount == 0)
        {
            m_canvas.GetComponent<RollyCanvas>().getStop().gameObject.SetActive(true);
            m_canvas.GetComponent<RollyCanvas>().getStop().initProgress();
        }
        else
        {
            m_canvas.GetComponent<RollyCanvas>().getStop().HandleDisplay();
        }
        Global.colliderTag = false;
        Global.rotateTag = false;
        Global.runTag = false;
        transform.gameObject.SetActive(false);
        m_fj.SetActive(false);
        effect_reward_speed_up.SetActive(false);
    }

    public void stopAllEffects()
    {
        energy_effect.SetActive(false);
        pluse_effect.SetActive(false);
        speed_effect.SetActive(false);
        jiasu_qiliu.SetActive(false);
    }

    /// <summary>
    /// Keeps m_gameStart and Global.colliderTag in step, so input and obstacle deaths switch on and
    /// off together.
    /// </summary>
    public void setGameStart(bool isStart)
    {
        Debug.Log("setGameStart");
        m_gameStart = isStart;
        Global.colliderTag = isStart;
    }

    public bool getGameState()
    {
        return m_gameStart;
    }
}

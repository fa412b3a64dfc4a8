/*
 * Builds one ring-shaped track segment. Obstacle is called with a colour, a template cube and a
 * mode flag, and either shows one prop child or clones the cube into one of six angular layouts
 * under the child transform found in Awake. It then tilts the layout and may start a coroutine
 * that swings it back and forth. The scene entry read from PlayerPrefs and Global.cjList decides
 * whether clones get an emissive fading material or a textured one. Update fades colour-mode
 * clones while the player's energy flag is on; once the segment leaves view during play, it
 * updates Global.count and Global.score and deactivates itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class PlaneControl: MonoBehaviour
{
    /// <summary>
    /// Shared by every createObstacle method as the running loop angle; each layout resets it
    /// before use, so its value between calls means nothing.
    /// </summary>
    private float angle = 0;
    /// <summary>
    /// Degrees turned per swing step in both coroutines. With 1.4, a 90 degree swing takes 65
    /// steps: 64 × 1.4 = 89.6, and the 65th step reaches 91.
    /// </summary>
    private float speed = 1.4f;
    /// <summary>
    /// Direction flags for the swing coroutines: true while moving out, false while returning. They
    /// are fields, so they keep their value if a coroutine stops mid-swing.
    /// </summary>
    private bool _tag = true;
    private bool _tag_anti = true;
    private bool isRendering = false;
    /// <summary>
    /// Chosen per obstacle by setObstacleRotateRate; clearing it ends a running swing loop at its
    /// next check.
    /// </summary>
    private bool m_rotateTag;
    private Transform m_plane;
    private GameObject m_cube;
    private GameObject m_obstacleTwo;
    private GameObject m_guangQuan;
    private GameObject m_pulse;
    private GameObject m_speedup;
    private GameObject m_energy;
    private GameObject m_diamond;
    private playLayerControl m_player;
    private Color m_col;
    private GameObject m_obj;
    /// <summary>
    /// Set by createObstacleTwo; narrows both the initial random tilt and the swing range to 30
    /// degrees.
    /// </summary>
    private bool bigQuanTag;

    /// <summary>
    /// Every cloned obstacle piece, read by Update to fade colour-mode pieces.
    /// </summary>
    private List<GameObject> m_obs = new List<GameObject>();
    /// <summary>
    /// Model name cached by the last GenerateObj call; SetObstacleMaterialByName loads the material
    /// of that name, and Update fades pieces only when it is "colorMat".
    /// </summary>
    private string textureName = string.Empty;
    private void Awake()
    {
        InitObjects();
    }

    // Start is called before the first frame update
    private void Start()
    {
        
    }

    /// <summary>
    /// 初始化对象
    /// </summary>
    void InitObjects()
    {
        m_plane = transform.Find("GameObject");
        m_pulse = m_plane.Find("sqw_leidian").gameObject;
        m_speedup = m_plane.Find("sqw_jt").gameObject;
        m_energy = m_plane.Find("Box002").gameObject;
        m_diamond = m_plane.Find("sqw_zuanshi").gameObject;
        m_obstacleTwo = m_plane.Find("xwcj_cj_003").gameObject;
        // Objects whose name contains "D" skip the guangquan01 lookup, so m_guangQuan stays null
        // for them.
        if (!gameObject.name.Contains("D"))
        {
            m_guangQuan = m_plane.Find("guangquan01").gameObject;
            // A stored index of 0 is treated as 2, the same mapping GenerateObj,
            // setObstacleTexture and createObstacleTwo repeat. The ring effect is shown only for
            // the "colorMat" model.
            int cur_index = PlayerPrefs.GetInt("cur_equip_index_cj");
            if (cur_index == 0)
                cur_index = 2;
            if (Global.cjList[cur_index].model == "colorMat")
                m_guangQuan.SetActive(true);
        }
        // Reaches the player through the main camera's follow component, its sphere and that
        // sphere's canvas; all must exist when Awake runs, or this chain throws.
        m_player = Camera.main.GetComponent<cameraFollow>().m_Sphere.GetComponent<SphereControl>().m_canvas.GetComponent<RollyCanvas>().getPlayer();
    }

    /// <summary>
    /// Clones m_cube under the plane at its origin and styles it by the equipped model. "colorMat"
    /// gets the passed colour as emission, starts fully transparent, fades to opaque over 1.5
    /// seconds and uses the angle as X rotation. Any other model is rotated about Z by the angle
    /// and gets a copied material plus the equipped texture. Every clone is recorded in m_obs.
    /// </summary>
    void GenerateObj(float angle)
    {
        int cur_index = PlayerPrefs.GetInt("cur_equip_index_cj");
        if (cur_index == 0)
            cur_index = 2;
        textureName = Global.cjList[cur_index].model;
        GameObject obj = Instantiate(m_cube);
        obj.transform.parent = m_plane;
        obj.transform.localPosition = Vector3.zero;
        if (textureName == "colorMat")
        {
            obj.GetComponent<Renderer>().material.SetColor("_EmissionColor", m_col);
            obj.GetComponent<Renderer>().material.color = new Color(0, 0, 0, 0);
            obj.transform.eulerAngles = new Vector3(angle, -90f, 90);
            obj.transform.localScale = new Vector3(0.0416f, 0.0702f, 0.0416f);
            obj.GetComponent<Renderer>().material.DOFade(1, 1.5f);
        }
        else
        {
            obj.transform.eulerAngles = new Vector3(180f, 0f, angle);
            obj.transform.localScale = new Vector3(0.0416f, 0.0416f, 0.0416f);
            // Order matters: the material copy is assigned first, so the texture set next lands on
            // that new material and replaces the _MainTex it copied.
            SetObstacleMaterialByName(obj);
            setObstacleTexture(obj);
        }
        obj.SetActive(true);
        m_obs.Add(obj);
    }

    /// <summary>
    /// Loads the equipped entry's picture from Resources under scenebg and assigns it as the main
    /// texture of the object's shared material.
    /// </summary>
    public void setObstacleTexture(GameObject obj)
    {
        int cur_index = PlayerPrefs.GetInt("cur_equip_index_cj");
        if (cur_index == 0)
            cur_index = 2;
        string pic = Global.cjList[cur_index].pic;
        Texture tex = Resources.Load("scenebg/" + pic, typeof(Texture)) as Texture;
        obj.GetComponent<MeshRenderer>().sharedMaterial.mainTexture = tex;
    }

    /// <summary>
    /// Builds a fresh material from the one named by textureName in Resources/Materials and carries
    /// over the current _MainTex, so edits do not touch the loaded asset. textureName must already
    /// be set, as GenerateObj does.
    /// </summary>
    public void SetObstacleMaterialByName(GameObject obj)
    {
        Renderer render = obj.GetComponent<Renderer>();
        Material mat = Resources.Load<Material>("Materials/" + textureName);
        Material old_mat = render.sharedMaterial;
        Material new_mat = new Material(mat);
        new_mat.SetTexture("_MainTex", old_mat.GetTexture("_MainTex"));
        render.material = new_mat;
    }

    /// <summary>
    /// Swings the plane about Z: it turns +speed per step until the accumulated angle reaches 90
    /// (30 when bigQuanTag), then turns back until it reaches 0. This repeats while
    /// Global.rotateTag and m_rotateTag stay true, and both are checked once per loop pass. Each
    /// yield resumes no earlier than the next frame, so the swing rate follows the frame rate.
    /// </summary>
    private IEnumerator rotate_clock_wise()
    {
        float cor_tag = 0;
        while (Global.rotateTag && m_rotateTag)
        {
            if (_tag)
            {
                m_plane.Rotate(new Vector3(0f, 0f, speed));
                cor_tag += speed;
                if (bigQuanTag)
                {
                    if (cor_tag >= 30)
                    {
                        _tag = false;
                        yield return new WaitForSecondsRealtime(0.003f);
                    }
                    else
                    {
                        yield return new WaitForSecondsRealtime(0.001f);
                    }

                }
                else
                {
                    if (cor_tag >= 90)
                    {
                        _tag = false;
                        yield return new WaitForSecondsRealtime(0.003f);
                    }
                    else
                    {
                        yield return new WaitForSecondsRealtime(0.001f);
                    }

                }
            }
            // Not an else: on the step that flips _tag, the same pass also takes the first return
            // step after the wait.
            if (!_tag)
            {
                m_plane.Rotate(new Vector3(0, 0, -speed));
                cor_tag -= speed;
                if (cor_tag <= 0)
                {
                    _tag = true;
                    yield return new WaitForSecondsRealtime(0.003f);
                }
                else
                {
                    yield return new WaitForSecondsRealtime(0.001f);
                }

            }
        }
    }

    /// <summary>
    /// Mirror of rotate_clock_wise: it turns -speed down to -90 (-30 when bigQuanTag), then back up
    /// to 0, using _tag_anti as its direction flag.
    /// </summary>
    private IEnumerator rotate_anti_clock_wise()
    {
        float cor_tag = 0;
        while (Global.rotateTag && m_rotateTag)
        {
            if (_tag_anti)
            {
                m_plane.Rotate(new Vector3(0f, 0f, -speed));
                cor_tag -= speed;
                if (bigQuanTag)
                {
                    if (cor_tag <= -30)
                    {
                        _tag_anti = false;
                        yield return new WaitForSecondsRealtime(0.003f);
                    }
                    else
                    {
                        yield return new WaitForSecondsRealtime(0.001f);
                    }

                }
                else
                {
                    if (cor_tag <= -90)
                    {
                        _tag_anti = false;
                        yield return new WaitForSecondsRealtime(0.003f);
                    }
                    else
                    {
                        yield return new WaitForSecondsRealtime(0.001f);
                    }

                }
            }
            if (!_tag_anti)
            {
                m_plane.Rotate(new Vector3(0f, 0f, speed));
                cor_tag += speed;
                if (cor_tag >= 0)
                {
                    _tag_anti = true;
                    yield return new WaitForSecondsRealtime(0.003f);
                }
                else
                {
                    yield return new WaitForSecondsRealtime(0.001f);
                }

            }
        }
    }

    /// <summary>
    /// Two arcs of three pieces, at 22.5, 45, 67.5 and at 202.5, 225, 247.5 degrees. The loop adds
    /// before spawning, so the start value itself gets no piece.
    /// </summary>
    private void createObstacleOne()
    {
        angle = 0;
        while (angle < 67.5f)
        {
            angle += 22.5f;
            GenerateObj(angle);
        }
        angle = 180;
        while (angle < 247.5f)
        {
            angle += 22.5f;
            GenerateObj(angle);
        }
    }

    /// <summary>
    /// Eleven pieces 22 degrees apart in one wide arc. With "textureMat" the angles run 83, 105 …
    /// 303. Otherwise the counter runs -22 … 198 and is negated, giving 22 down to -198.
    /// </summary>
    private void createObstacleTwo()
    {
        bigQuanTag = true;
        int cur_index = PlayerPrefs.GetInt("cur_equip_index_cj");
        if (cur_index == 0)
            cur_index = 2;
        if (Global.cjList[cur_index].model == "textureMat")
        {
            angle = 61;
            while (angle < 302f)
            {
                angle += 22f;
                GenerateObj(angle);
            }
        }
        else
        {
            angle = -44;
            while (angle < 197f)
            {
                angle += 22f;
                GenerateObj(-angle);
            }
        }
    }

    /// <summary>
    /// Four pieces at 90, 180, 270 and 360 degrees.
    /// </summary>
    private void createObstacleThree()
    {
        angle = 0;
        while (angle < 360)
        {
            angle += 90;
            GenerateObj(angle);
        }
    }

    /// <summary>
    /// Four pairs a quarter turn apart: 22.5/45, 112.5/135, 202.5/225 and 292.5/315.
    /// </summary>
    private void createObstacleFour()
    {
        angle = 0;
        while (angle < 45f)
        {
            angle += 22.5f;
            GenerateObj(angle);
        }
        angle = 90;
        while (angle < 135f)
        {
            angle += 22.5f;
            GenerateObj(angle);
        }
        angle = 180;
        while (angle < 225f)
        {
            angle += 22.5f;
            GenerateObj(angle);
        }
        angle = 270;
        while (angle < 315f)
        {
            angle += 22.5f;
            GenerateObj(angle);
        }
    }

    /// <summary>
    /// Three pieces at 60, 120 and 180, plus three at 272.5, 295 and 317.5 degrees.
    /// </summary>
    private void createObstacleFive()
    {
        angle = 0;
        while (angle < 180f)
        {
            angle += 60f;
            GenerateObj(angle);
        }
        angle = 250;
        while (angle < 317.5f)
        {
            angle += 22.5f;
            GenerateObj(angle);
        }
    }

    /// <summary>
    /// Three arcs of three pieces in 22.5 degree steps: 22.5–67.5, 145–190 and 265–310.
    /// </summary>
    private void createObstacleSix()
    {
        angle = 0;
        while (angle < 67.5)
        {
            angle += 22.5f;
            GenerateObj(angle);
        }
        angle = 122.5f;
        while (angle < 182.5f)
        {
            angle += 22.5f;
            GenerateObj(angle);
        }
        angle = 242.5f;
        while (angle < 302.5f)
        {
            angle += 22.5f;
            GenerateObj(angle);
        }
    }

    /// <summary>
    /// Fills the segment and returns true if it became a prop segment. tag 1 always shows the
    /// diamond, and tag 2 skips the prop roll. Otherwise a roll equal to 9 (one in ten) shows one
    /// prop from ProduceProp. Prop segments get a random tilt of -45 to 44 degrees and return true.
    /// Obstacle segments pick one of six layouts, are tilted and may swing, and return false.
    /// </summary>
    public bool Obstacle(Color col, GameObject cube, int tag)
    {
        m_cube = cube;
        m_col = col;
        if (tag == 1)
        {
            GenerateProp(m_diamond, Random.Range(-45, 45));
            m_plane.Rotate(new Vector3(0, 0, Random.Range(-45, 45)), Space.World);
            return true;
        }
        // Integer Random.Range excludes the upper bound, so this yields 1 to 10.
        int exp_tag = Random.Range(1, 11);
        if (tag == 2)
            exp_tag = 1;
        if (exp_tag == 9)
        {
            ProduceProp(Random.Range(-45, 45));
            m_plane.Rotate(new Vector3(0, 0, Random.Range(-45, 45)), Space.World);
            return true;
        }
        // 1 to 6, one value per layout.
        int rand = Random.Range(1, 7);
        if (rand == 1)
        {
            createObstacleOne();
        }
        if (rand == 2)
        {
            createObstacleTwo();
        }
        if (rand == 3)
        {
            createObstacleThree();
        }
        if (rand == 4)
        {
            createObstacleFour();
        }
        if (rand == 5)
        {
            createObstacleFive();
        }
        if (rand == 6)
        {
            createObstacleSix();
        }
        // The wide layout from createObstacleTwo gets only a -15..14 degree random tilt and a 30
        // degree swing; the others get -90..89 degrees and swing 90 degrees.
        if (bigQuanTag)
        {
            m_plane.Rotate(new Vector3(0, 0, Random.Range(-15, 15)), Space.World);
        }
        else
        {
            m_plane.Rotate(new Vector3(0, 0, Random.Range(-90, 90)), Space.World);
        }
        // A swing starts only when Global.rotateTag is set. Below a count of 60 it always goes
        // clockwise first; from 60 on, either direction has even odds. The loop does not run if
        // setObstacleRotateRate cleared m_rotateTag.
        setObstacleRotateRate();
        if (Global.rotateTag && Global.count < 60)
        {
            StartCoroutine(rotate_clock_wise());
        }
        if (Global.rotateTag && Global.count >= 60)
        {
            if (Random.Range(0, 2) == 1)
            {
                StartCoroutine(rotate_clock_wise());
            }
            else
            {
                StartCoroutine(rotate_anti_clock_wise());
            }
        }
        return false;
    }

    /// <summary>
    /// The chance of swinging rises with Global.count: none below 11, 3 in 10 for 11–20, 1 in 2 for
    /// 21–30 and 7 in 10 from 31 on.
    /// </summary>
    private void setObstacleRotateRate()
    {
        if (Global.count < 11)
        {
            m_rotateTag = false;
            return;
        }
        else if (Global.count < 21)
        {
            int rand = Random.Range(1, 11);
            if (rand >= 1 && rand < 4)
            {
                m_rotateTag = true;
            }
            else
            {
                m_rotateTag = false;
            }

            return;
        }
        else if (Global.count < 31)
        {
            int rand = Random.Range(1, 3);
            if (rand == 1)
            {
                m_rotateTag = true;
            }
            else
            {
                m_rotateTag = false;
            }

            return;
        }
        else if (Global.count >= 31)
        {
            int rand = Random.Range(1, 11);
            if (rand >= 1 && rand < 4)
            {
                m_rotateTag = false;
            }
            else
            {
                m_rotateTag = true;
            }

            return;
        }
    }

    /// <summary>
    /// Picks the prop table by Global.count band; the 11–20 band reuses the first table.
    /// </summary>
    private void ProduceProp(float angle)
    {
        if (Global.count < 11)
        {
            Produce_10(angle);
            return;
        }
        else if (Global.count < 21)
        {
            Produce_20(angle);
            return;
        }
        else if (Global.count < 31)
        {
            Produce_30(angle);
            return;
        }
        else if (Global.count >= 31)
        {
            Produce_Big_30(angle);
            return;
        }
    }
    /// <summary>
    /// Roll of 1–19: 1–9 shows the diamond (9/19) and 10–19 shows energy (10/19).
    /// </summary>
    private void Produce_10(float angle)
    {
        int rand = Random.Range(1, 20);
        if (rand >= 1 && rand < 10)
        {
            //兑换券
            GenerateProp(m_diamond, angle);
        }
        else if (rand >= 10 && rand < 20)
        {
            GenerateProp(m_energy, angle);
        }
    }

    private void Produce_20(float angle)
    {
        Produce_10(angle);
    }

    /// <summary>
    /// Roll of 1–39: pulse 9/39, diamond 10/39, energy 20/39.
    /// </summary>
    private void Produce_30(float angle)
    {
        int rand = Random.Range(1, 40);
        if (rand >= 1 && rand < 10)
        {
            GenerateProp(m_pulse, angle);
        }
        else if (rand >= 10 && rand < 20)
        {
            //兑换券
            GenerateProp(m_diamond, angle);
        }
        else if (rand >= 20 && rand < 40)
        {
            GenerateProp(m_energy, angle);
        }
    }

    /// <summary>
    /// Roll of 1–59: pulse 9/59, diamond 10/59, speed-up 20/59, energy 20/59.
    /// </summary>
    private void Produce_Big_30(float angle)
    {
        int rand = Random.Range(1, 60);
        if (rand >= 1 && rand < 10)
        {
            //能量脉冲
            GenerateProp(m_pulse, angle);
        }
        else if (rand >= 10 && rand < 20)
        {
            //兑换券
            GenerateProp(m_diamond, angle);
        }
        else if (rand >= 20 && rand < 40)
        {
            //加速
            GenerateProp(m_speedup, angle);
        }
        else if (rand >= 40 && rand < 60)
        {
            //能量
            GenerateProp(m_energy, angle);
        }
    }

    /// <summary>
    /// Shows a prop by activating its existing child object; props are reused, not cloned.
    /// </summary>
    private void GenerateProp(GameObject prop, float angle)
    {
        prop.SetActive(true);
    }

    /// <summary>
    /// True when the point projects inside the 0..1 viewport square. The dot test rejects only a
    /// point exactly opposite the camera's forward, so the viewport bounds decide nearly every
    /// case.
    /// </summary>
    bool IsInView(Vector3 worldPos)
    {
        Transform camTransform = Camera.main.transform;
        Vector2 viewPos = Camera.main.WorldToViewportPoint(worldPos);
        Vector3 dir = (worldPos - camTransform.position).normalized;
        float dot = Vector3.Dot(camTransform.forward, dir);
        if (dot > -1 && viewPos.x >= -0 && viewPos.x <= 1 && viewPos.y >= -0 && viewPos.y <= 1)
        {
            return true;
        }
        else
        {
            return false;
        }
            
    }

    // Update is called once per frame
    void Update()
    {
        // While visible, refreshes colour-mode pieces every frame: half alpha almost at once while
        // the player's energy flag is on, and back to full alpha over 1.5 seconds otherwise.
        if (IsInView(transform.position))
        {
            if (m_player.getEnergyTag())
            {
                for (int i = 0; i < m_obs.Count; ++i)
                {
                    if (m_obs[i] != null)
                    {
                        if(textureName == "colorMat")
                            m_obs[i].GetComponent<Renderer>().material.DOFade(0.5f, 0.01f);
                    }
                }
            }
            else
            {
                for (int i = 0; i < m_obs.Count; ++i)
                {
                    if (m_obs[i] != null)
                    {
                        if (textureName == "colorMat")
                            m_obs[i].GetComponent<Renderer>().material.DOFade(1f, 1.5f);
                    }
                }
            }
            return;
        }else if (Camera.main.GetComponent<cameraFollow>().m_Sphere.GetComponent<SphereControl>().getGameState())
        {
            // Reached once the segment is out of view and the sphere reports the game running.
            // Count and score rise only when all four prop children are inactive; score adds 2
            // instead of 1 while the speed flag is on.
            if (m_pulse != null && !m_pulse.activeSelf && m_speedup != null && !m_speedup.activeSelf
                && m_energy != null && !m_energy.activeSelf && m_diamond != null && !m_diamond.activeSelf)
            {
                Global.count++;
                if (m_player.getSpeedTag() == false)
                    Global.score += 1;
                else
                    Global.score += 2;
            }
            // gCount advances for every segment that leaves view, whether or not it showed a prop.
            Global.gCount++;
            // On every 30th count, the speed tip and reward effect are toggled off and on to
            // restart them. This happens only if the tip is hidden or its animation has run at
            // least three lengths (normalizedTime ≥ 3).
            if (Global.count >= 30 && Global.count % 30 == 0)
            {
                if (m_player.getSpeedTip().GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime >= 3 ||
                    m_player.getSpeedTip().activeSelf == false)
                {
                    m_player.getSpeedTip().SetActive(false);
                    m_player.getSpeedTip().SetActive(true);
                    Camera.main.GetComponent<cameraFollow>().m_Sphere.GetComponent<SphereControl>().effect_reward_speed_up.SetActive(false);
                    Camera.main.GetComponent<cameraFollow>().m_Sphere.GetComponent<SphereControl>().effect_reward_speed_up.SetActive(true);
                }
            }
            // Deactivating stops Update and this object's coroutines, so this bookkeeping runs
            // once per segment. If the game is not running, nothing happens and the check repeats
            // next frame.
            gameObject.SetActive(false);
        }
        
    }

    private void Disable()
    {
    }

    private void OnDestroy()
    {
        Destroy(this.gameObject);
    }
}

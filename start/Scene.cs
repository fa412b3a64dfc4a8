// The start's scene: the objects, scripts and references the game's scene carries, built as the
// engine loads a scene, and the prefab placeholders the track is laid from.
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public static partial class Scene
{
    /// <summary>
    /// Their bodies are in the shop and store parts of this class and fill the two layers that
    /// Build makes for them.
    /// </summary>
    static partial void BuildShopLayer(GameObject shopLayer);
    static partial void BuildBuyLayer(GameObject buyLayer);

    /// <summary>
    /// Ten digit sprites named "0" to "9", shared by every atlas number that Build makes; Show
    /// reads a number back by joining the names of its digit sprites.
    /// </summary>
    static Sprite[] digits;

    /// <summary>A fresh start on dataPath; returns the canvas.</summary>
    public static GameObject Build(string dataPath, RuntimePlatform platform)
    {
        // Loading is raised for the whole build and lowered only after the last prefab is
        // registered.
        Engine.Reset(dataPath, platform);
        Engine.Loading = true;
        digits = new Sprite[10];
        // Each sprite covers a 1x1 texture, so only its name tells the digits apart.
        for (int i = 0; i < 10; i++)
        {
            digits[i] = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
            digits[i].name = i.ToString();
        }

        // The MainCamera tag lets Camera.main find this camera, and SdKOkGamehelper and Show both
        // reach cameraFollow through it.
        GameObject cam = new GameObject("Main Camera");
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -1.75f);
        Camera camera = cam.AddComponent<Camera>();
        cameraFollow follow = cam.AddComponent<cameraFollow>();

        GameObject plane = new GameObject("Plane");
        GameObject plane1 = new GameObject("Plane_1");
        ChuChangEffect chuChang = plane1.AddComponent<ChuChangEffect>();
        // The lights sit one level down: ResetCameraAndSphere reactivates Plane_1's direct children.
        GameObject lights = Child("lights", plane1.transform);
        // Stored in order, so effectGuang[i] is the inactive child guang_i under lights.
        chuChang.effectGuang = new GameObject[14];
        for (int i = 0; i < 14; i++)
            chuChang.effectGuang[i] = Child("guang_" + i, lights.transform, false);

        GameObject main = new GameObject("mainControl");
        // This is the only AudioSource on mainControl, whose transform RollyCanvas.m_mainControl
        // holds and which Show reports as the music.
        main.AddComponent<AudioSource>();
        mainControl mc = main.AddComponent<mainControl>();

        // Every Node path below, and every path given to click, is resolved from this object.
        GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
        RollyCanvas rc = canvas.AddComponent<RollyCanvas>();

        // The craft: a ring pivot at the origin turns it round the tunnel.
        GameObject ring = new GameObject("Ring");
        // The craft is offset from the Ring pivot, so turning Ring about z carries it round the
        // origin; Show prints that turn as the craft's angle.
        GameObject sphere = Child("Sphere", ring.transform);
        sphere.transform.localPosition = new Vector3(0, -0.32f, -0.46f);
        sphere.transform.localEulerAngles = new Vector3(-105, 0, 0);
        sphere.AddComponent<AudioSource>();
        SphereControl sc = sphere.AddComponent<SphereControl>();
        // Show finds the craft's material on this child by the name feixingqi_01.
        Child("feixingqi_01", sphere.transform).AddComponent<MeshRenderer>().sharedMaterial = Resources.Load<Material>("Materials/feixingqi_01");
        sc.m_canvas = canvas;
        sc.c = camera;
        // Loaded in the order given, so effectAudio[0] is diamond and effectAudio[5] is pass.
        sc.effectAudio = Clips("diamond", "pulse", "energy", "speed", "dead", "pass");
        sc.energy_effect = Child("energy_effect", sphere.transform, false);
        sc.dead_effect = Child("dead_effect", sphere.transform, false);
        sc.jiasu_qiliu = Child("jiasu_qiliu", sphere.transform, false);
        sc.effect_hudun_bao = Child("effect_hudun_bao", sphere.transform, false);
        sc.effect_reward_speed_up = Child("effect_reward_speed_up", sphere.transform, false);
        // These two sit at the scene root rather than under the craft; cameraFollow gets their
        // transforms further down.
        sc.pluse_effect = Child("maiChong", null, false);
        sc.speed_effect = Child("speedLine", null, false);
        GameObject bg = Child("jiangliBg", null, false);
        // Show reads this material's _uv texture and reports whether this object is active.
        bg.AddComponent<MeshRenderer>().sharedMaterial = Resources.Load<Material>("Materials/jiangliBg");

        follow.m_Plane = plane.transform;
        follow.m_Plane1 = plane1.transform;
        follow.m_Sphere = sphere.transform;
        follow.m_maiChong = sc.pluse_effect.transform;
        follow.m_speedLine = sc.speed_effect.transform;
        follow.m_jiangliBg = bg.transform;

        mc.m_canvas = canvas;
        mc.m_sphere = sphere;
        mc.m_plane = plane;
        mc.m_plane_1 = plane1;
        mc.m_camera = cam;
        mc.bgAudio = Clips("bg_begin", "bg_play");

        rc.m_plane = plane.transform;
        rc.m_plane_1 = plane1;
        rc.m_sphere = sphere.transform;
        rc.m_mainControl = main.transform;

        // The start strip: SphereControl takes the screen heights of the first two flags.
        Child("GameObjectFlag", null).transform.position = new Vector3(0, -0.221f, 0);
        Child("GameObjectFlag_1", null).transform.position = new Vector3(0, 0.221f, 0);
        // GameObjectFlag_2 is left at the origin.
        Child("GameObjectFlag_2", null);

        // Show walks only layers whose own activeSelf is true, so this inactive layer and all its
        // children are left out until something turns the layer on.
        GameObject play = Node(canvas, "playLayer", false);
        playLayerControl pl = play.AddComponent<playLayerControl>();
        // Node makes Diamond and then txt_diamond under it; later paths through an existing name
        // reuse that object.
        Node(play, "Diamond/txt_diamond").AddComponent<Text>().text = "0";
        Node(play, "optGroup", false);
        Btn(play, "optGroup/btn_share");
        Btn(play, "optGroup/btn_restart");
        Btn(play, "optGroup/btn_back");
        Node(play, "groupBest", false);
        // groupBest was made inactive just above and is reused here; new_record is added under it,
        // also inactive.
        Img(Node(play, "groupBest/new_record", false), "new_record");
        // Number leaves its node active, so the yellow number is visible whenever groupBest is.
        pl.txt_yellow_ob = Number(play, "groupBest/txt_yellow_ob");
        GameObject tip = Node(play, "speed/font_speed", false);
        tip.AddComponent<Animator>();
        Img(tip, "font_speed");
        Btn(play, "btn_pause");
        Node(play, "btn_pause/img_lan");
        Node(play, "shareNode", false);
        Node(play, "shareNode/img_bg/img").AddComponent<Image>();
        foreach (string b in new[] { "btn_wx", "btn_wxZone", "btn_qq", "btn_qqZone" })
            Btn(play, "shareNode/bottom/" + b);
        // The atlas numbers show the score; this label only ever gets "0".
        Node(play, "CurrentScore", false).AddComponent<Text>();
        foreach (string t in new[] { "SpeedTime", "PulseTime", "EnergyTime" })
            Node(play, "GroupTime/" + t, false).AddComponent<Text>();
        pl.txt_white_ob = Number(play, "txt_white_ob");
        pl.txt_green_ob = Number(play, "txt_green_ob");
        // Number made the green number active, so it is switched off afterwards.
        pl.txt_green_ob.SetActive(false);

        GameObject begin = Node(canvas, "beginLayer");
        begin.AddComponent<beginLayerControl>();
        Node(begin, "Diamond/txt_diamond").AddComponent<Text>();
        Btn(begin, "Diamond/btn_add");
        Btn(begin, "btn_shop");

        GameObject pause = Node(canvas, "pauseLayer", false);
        pause.AddComponent<pauseLayerControl>().mainObj = main;
        foreach (string b in new[] { "btn_pause", "btn_continue", "btn_menu" })
        {
            Btn(pause, b);
            // Each of the three pause buttons gets an inactive img_choose child.
            Node(pause, b + "/img_choose", false);
        }
        Btn(pause, "btn_voice");
        // Both voice images start active.
        Img(Node(pause, "btn_voice/img_mute"), "mute");
        Img(Node(pause, "btn_voice/img_voice"), "voice");
        Btn(pause, "btn_dropadv");

        GameObject stop = Node(canvas, "stopLayer", false);
        stop.AddComponent<stopLayerControl>();
        Btn(stop, "center/btn_adv");
        Btn(stop, "center/btn_costDia");
        // With fillAmount 0 Walk lists this image as a fill even though it has no sprite.
        Node(stop, "center/progress_bar").AddComponent<Image>().fillAmount = 0;
        Node(stop, "tip", false);
        Btn(stop, "tip/bg/btn_ok");
        Node(stop, "tip/bg/di/plane").AddComponent<Image>();
        Node(stop, "tip/bg/txt_group/score").AddComponent<Text>();

        // Made before the calls: a partial method without a body drops its arguments too.
        GameObject shop = Node(canvas, "shopLayer", false), buy = Node(canvas, "buyLayer", false);
        BuildShopLayer(shop);
        BuildBuyLayer(buy);

        // The intro video, then the logo image; LogoPlayer hides the begin screen and the craft until then.
        GameObject logo = Node(canvas, "logo");
        LogoPlayer lp = logo.AddComponent<LogoPlayer>();
        // The video node starts inactive while the logo node itself is active.
        lp.videoPlayer = Node(logo, "video", false).AddComponent<VideoPlayer>();
        lp.videoPlayer.clip = Resources.Load<VideoClip>("video/intro");
        lp.m_imgLogo = Node(logo, "img_logo", false);
        Img(lp.m_imgLogo, "logo");

        // ShareSDK sits on its own root object outside the canvas, so Show never walks it.
        pl.ssdk = new GameObject("ShareSDK").AddComponent<cn.sharesdk.unity3d.ShareSDK>();

        // Each path is paired with a newly built object; Plane_0 and Plane_D differ only by
        // Plane_0's guangquan01 child.
        Engine.RegisterPrefab("prefabs/Plane_0", Section("Plane_0"));
        Engine.RegisterPrefab("prefabs/Plane_D", Section("Plane_D"));
        Engine.RegisterPrefab("prefabs/PlaneModule", Module("PlaneModule"));
        Engine.RegisterPrefab("prefabs/PlaneModule_D", Module("PlaneModule_D"));
        Engine.RegisterPrefab("prefabs/xwcj_cj_02", Obstacle("xwcj_cj_02", "xwcj_cj_p_01"));
        Engine.RegisterPrefab("prefabs/xwcj_cj_002", Obstacle("xwcj_cj_002", "xwcj_cj_p_001"));
        Engine.Loading = false;
        return canvas;
    }

    static GameObject Child(string name, Transform parent, bool active = true)
    {
        // Unlike Node, this makes a plain Transform; a null parent leaves the object at the scene
        // root.
        GameObject go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent, false);
        // The active state is set after parenting, so an inactive child is made under its parent
        // before it is switched off.
        go.SetActive(active);
        return go;
    }

    /// <summary>The UI object at path under root, made with any missing parents; active only sets the last.</summary>
    static GameObject Node(GameObject root, string path, bool active = true)
    {
        Transform t = root.transform;
        foreach (string name in path.Split('/'))
        {
            // Find matches direct children only, so each name of the path is looked up one level
            // below the last.
            Transform next = t.Find(name);
            // A name already present is reused, so calling Node twice with the same path returns
            // the same object and only sets its active state again.
            if (next == null)
            {
                next = new GameObject(name, typeof(RectTransform)).transform;
                next.SetParent(t, false);
            }
            t = next;
        }
        t.gameObject.SetActive(active);
        return t.gameObject;
    }

    static void Btn(GameObject root, string path)
    {
        // The node made here is active; click finds the button by the same path from the canvas.
        Node(root, path).AddComponent<Button>();
    }

    static void Img(GameObject go, string sprite)
    {
        // Sprites come from Resources under sprite/; a missing one leaves the sprite null, and
        // Walk then skips the image unless its fillAmount is below 1.
        go.AddComponent<Image>().sprite = Resources.Load<Sprite>("sprite/" + sprite);
    }

    static AudioClip[] Clips(params string[] names)
    {
        AudioClip[] clips = new AudioClip[names.Length];
        for (int i = 0; i < names.Length; i++)
            clips[i] = Resources.Load<AudioClip>("audio/" + names[i]);
        return clips;
    }

    static GameObject Number(GameObject root, string path)
    {
        // Walk stops at a UIAtlasFontNumber and reads its m_images, so the digit template child is
        // never listed on its own.
        GameObject go = Node(root, path);
        UIAtlasFontNumber n = go.AddComponent<UIAtlasFontNumber>();
        n.m_numberSprites = digits;
        // The template is an inactive child named digit with an Image.
        n.m_prefab = Node(go, "digit", false);
        n.m_prefab.AddComponent<Image>();
        return go;
    }

    /// <summary>A track section: PlaneControl finds the props, the second obstacle and the light ring.</summary>
    static GameObject Section(string name)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<PlaneControl>();
        // All props, the second obstacle and the ring hang under one child named GameObject.
        Transform g = Child("GameObject", go.transform).transform;
        Prop(g, "sqw_leidian", "sqw_leidian", "chufa_shandian");
        Prop(g, "sqw_jt", "sqw_jiantou", "chufa_jiasu");
        Prop(g, "Box002", "sqw_fangkuai", "chufa_hudun");
        Prop(g, "sqw_zuanshi", "sqw_zuanshi", "chufa_zs");
        Child("xwcj_cj_003", g, false);
        // Only Plane_0 gets guangquan01; the rest of Plane_D is built the same way.
        if (name == "Plane_0")
            Child("guangquan01", g, false);
        return go;
    }

    static void Prop(Transform g, string name, string pickup, string effect)
    {
        // The prop node carries the Collider that Hit looks for and starts inactive, so Hit finds
        // no prop until it is switched on; its pickup child is active and its effect child
        // inactive.
        GameObject prop = Child(name, g, false);
        prop.AddComponent<Collider>();
        Child(pickup, prop.transform);
        Child(effect, prop.transform, false);
    }

    static GameObject Module(string name)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<PlaneModuleControl>();
        return go;
    }

    static GameObject Obstacle(string name, string collider)
    {
        GameObject go = new GameObject(name);
        // The material is loaded by the object's own name; the collider sits on an active child
        // named by the second argument, so "hit xwcj_cj_p_01" targets the first obstacle.
        go.AddComponent<MeshRenderer>().sharedMaterial = Resources.Load<Material>("Materials/" + name);
        Child(collider, go.transform).AddComponent<Collider>();
        return go;
    }
}

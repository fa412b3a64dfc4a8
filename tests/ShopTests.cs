using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Play;

/// <summary>Jobs 11 (shop) and 13 (page marks) through the start's scene, then the shop's rules.</summary>
public class ShopTests
{
    const string Craft = "shopLayer/img_center/ScrollView/content/item";
    const string Scenes = "shopLayer/img_center/ScrollView_cj/content/item";

    /// <summary>The shop opened from the begin screen, with the saved best score and diamonds set first.</summary>
    static Session Shop(string dir = null, int best = 0, int diamonds = 0)
    {
        Session s = Begin(dir);
        PlayerPrefs.SetInt("HisScore", best);
        PlayerPrefs.SetInt("Diamond", diamonds);
        s.Run("click beginLayer/btn_shop\nwait 1.2");
        return s;
    }

    /// <summary>
    /// Transform.Find from the canvas also reaches inactive objects.
    /// </summary>
    static Transform Find(string path) => GameObject.Find("Canvas").transform.Find(path);

    static float ContentX(string list) => Find("shopLayer/img_center/" + list + "/content").localPosition.x;

    /// <summary>
    /// An item counts as locked while its lock image shows.
    /// </summary>
    static bool Locked(string show, string item) => show.Contains(item + "/img_goods/img_lock [lock]");

    static float TipAlpha() => Find("shopLayer/img_center/Tips").GetComponent<Image>().color.a;

    [Fact]
    public void ShopOpensFromBeginScreenScrollsShowsCostsAndGoesBack()
    {
        Session s = Shop(diamonds: 3);
        string shop = s.Do("show");
        Assert.Equal("layers: shopLayer", Layers(shop));
        Assert.Contains("craft: off", shop);
        Assert.Equal("3", Value(shop, "shopLayer/img_top/Diamond/txt_diamond"));
        // Craft item 2 is the first item and is centred at the start. Item 3 needs a best of 10.
        Assert.Contains(Craft + "2/img_goods [plane_white]", shop);
        Assert.False(Locked(shop, Craft + "2"));
        Assert.True(Locked(shop, Craft + "3"));
        Assert.Contains(Scenes + "5/img_goods [", shop);

        // A tap on the side item brings it to the centre, which shows its score target.
        string next = s.Run("click " + Craft + "3\nwait 0.6\nshow");
        // Slots are 142 apart, so centring item n puts the content at -142 × (n - 2). Item 3 gives
        // -142.
        Assert.Equal(-142, ContentX("ScrollView"), 3);
        Assert.Equal("10", Value(next, "shopLayer/img_center/img_yuankuang/score"));

        string back = s.Run("click shopLayer/img_top/btn_back\nwait 0.6\nshow");
        Assert.Equal("layers: beginLayer", Layers(back));
        Assert.Contains("craft: on", back);
        Assert.Equal("layers: playLayer", Layers(s.Run("press 360 640\nshow")));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PageMarksFollowTheCraftCarousel()
    {
        Session s = Shop();
        Toggle[] marks = Engine.Objects.Where(o => o.name == "toggle(Clone)").Select(o => o.GetComponent<Toggle>()).ToArray();
        // There is one mark per craft page, and four entries of shopList get none.
        Assert.Equal(Global.shopList.Count - 4, marks.Length);
        Func<int> on = () => Array.FindIndex(marks, t => t.isOn);
        Assert.Equal(0, on());
        Assert.Equal(1, marks.Count(t => t.isOn));

        s.Run("click " + Craft + "4\nwait 0.6");
        // Centring item 4 turns on mark 4 - 2 = 2, and only that one.
        Assert.Equal(2, on());
        Assert.Equal(1, marks.Count(t => t.isOn));

        // A drag that ends between pages snaps to the nearest one.
        Transform content = Find("shopLayer/img_center/ScrollView/content");
        // -380 lies between item 4 (-284) and item 5 (-426), nearer -426 (46 against 96). So it
        // snaps there and mark 3 lights.
        content.localPosition = new Vector3(-380, 0, 0);
        Find("shopLayer/img_center/ScrollView").GetComponent<PageView>().OnEndDrag(new PointerEventData());
        s.Do("wait 0.4");
        Assert.Equal(-426, content.localPosition.x, 3);
        Assert.Equal(3, on());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TapOnSideItemScrollsOneSlotOnEdgeItemTwoOnCentreNone()
    {
        Session s = Shop();
        // Tapping the centred item does not move the carousel.
        s.Run("click " + Craft + "2\nwait 0.6");
        Assert.Equal(0, ContentX("ScrollView"), 3);
        // With item 2 centred, item 4 is the edge item, so it moves two slots, to -284.
        s.Run("click " + Craft + "4\nwait 0.6");
        Assert.Equal(-284, ContentX("ScrollView"), 3);
        s.Run("click " + Craft + "3\nwait 0.6");
        Assert.Equal(-142, ContentX("ScrollView"), 3);
        s.Run("click " + Scenes + "3\nwait 0.6");
        Assert.Equal(-142, ContentX("ScrollView_cj"), 3);
        // On the scene list, item 1 gives -142 × (1 - 2) = 142.
        s.Run("click " + Scenes + "1\nwait 0.6");
        Assert.Equal(142, ContentX("ScrollView_cj"), 3);
        // A tap on the next item while the carousel still moves ends on that item's slot.
        s.Run("click " + Craft + "4\nwait 0.2\nclick " + Craft + "5\nwait 0.6");
        Assert.Equal(-426, ContentX("ScrollView"), 3);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BestScoreUnlocksItemsAtTheirTarget()
    {
        // 45 meets the targets of craft 3 (10), craft 4 (45) and scene 3 (30), but not craft 5
        // (80) or scene 4 (180).
        string shop = Shop(best: 45).Do("show");
        Assert.False(Locked(shop, Craft + "3"));
        Assert.False(Locked(shop, Craft + "4"));
        Assert.True(Locked(shop, Craft + "5"));
        Assert.False(Locked(shop, Scenes + "3"));
        Assert.True(Locked(shop, Scenes + "4"));
        // 44 leaves craft 4 locked, so the target itself must be reached.
        Assert.True(Locked(Shop(best: 44).Do("show"), Craft + "4"));
    }

    [Fact]
    public void EquippedCraftAndSceneStayAfterANewStart()
    {
        string dir = NewDir();
        Session s = Shop(dir, best: 100);
        string red = s.Run("click " + Craft + "3\nwait 0.6\nshow");
        Assert.Contains("material feinier color 230_60_40_255", red);
        string paper = s.Run("click " + Craft + "5\nwait 0.6\nshow");
        Assert.Contains("material zhifeiji texture paper", paper);
        string canyon = s.Run("click " + Scenes + "3\nwait 0.6\nshow");
        Assert.Contains("texture canyon", canyon.Split('\n').First(l => l.StartsWith("scene: ")));
        s.Do("click shopLayer/img_top/btn_back");

        // The next start on a device whose locale writes decimals with a comma.
        CultureInfo culture = CultureInfo.CurrentCulture;
        // Restored straight after the load, so only the load and the show run under the comma
        // locale. Saved values must still read back.
        CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
        Session again = Begin(dir);
        string shown = again.Do("show");
        CultureInfo.CurrentCulture = culture;
        Assert.Contains("material zhifeiji texture paper", shown);
        Assert.Contains("scene: background 60_30_10_255 texture canyon", shown);
        again.Run("click beginLayer/btn_shop\nwait 1.2");
        // The shop reopens with the equipped items centred: craft 5 at -426 and scene 3 at -142.
        Assert.Equal(-426, ContentX("ScrollView"), 3);
        Assert.Equal(-142, ContentX("ScrollView_cj"), 3);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void GemItemShowsTipWhenShortAndIsBoughtWithEnough()
    {
        string dir = NewDir();
        Session s = Shop(dir, diamonds: 50);
        // Three taps on the edge item bring craft 8 (100 gems) to the centre.
        foreach (int i in new[] { 4, 6, 8 })
            s.Run("click " + Craft + i + "\nwait 0.6");
        string gold = s.Do("show");
        Assert.Equal("100", Value(gold, "shopLayer/img_center/btn_buy/txt_diamond"));

        // The tip fades in over 1 s, then out over 2 s.
        s.Run("click shopLayer/img_center/btn_buy\nwait 0.9");
        // 50 is short of 100, so the tip shows and nothing is taken.
        Assert.InRange(TipAlpha(), 0.9f, 1f);
        Assert.Equal(50, PlayerPrefs.GetInt("Diamond"));
        s.Do("wait 2.2");
        Assert.Equal(0, TipAlpha(), 3);

        // Bought while the carousel still moves on to the next item, which stays locked; a second
        // press at once buys nothing more.
        PlayerPrefs.SetInt("Diamond", 230);
        string bought = s.Run("click " + Craft + "9\nwait 0.12\nclick shopLayer/img_center/btn_buy\nclick shopLayer/img_center/btn_buy\nwait 0.6\nshow");
        // 230 - 100 = 130: one purchase of craft 8 despite two presses.
        Assert.Equal(130, PlayerPrefs.GetInt("Diamond"));
        Assert.Equal("130", Value(bought, "shopLayer/img_top/Diamond/txt_diamond"));
        Assert.False(Locked(bought, Craft + "8"));
        Assert.True(Locked(bought, Craft + "9"));
        Assert.Equal(0, TipAlpha(), 3);
        // Ice (100 gems) likewise on the scene carousel.
        s.Run("click " + Scenes + "4\nwait 0.6\nclick " + Scenes + "5\nwait 0.6\nclick " + Scenes + "6\nwait 0.12\nclick shopLayer/img_center/btn_buycj\nwait 0.6");
        // 130 - 100 = 30 for the ice scene.
        Assert.Equal(30, PlayerPrefs.GetInt("Diamond"));

        // Purchases persist into a new shop opened from the same folder.
        string again = Shop(dir, diamonds: 30).Do("show");
        Assert.False(Locked(again, Craft + "8"));
        Assert.False(Locked(again, Scenes + "5"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AdGivesTenGemsUpTo24TimesADayTakenFromTheTimeService()
    {
        string today = DateTime.Now.ToString("yyyy-MM-dd");
        Session s = Shop(diamonds: 5);
        PlayerPrefs.SetString("_time", today);
        // 23 of the 24 ads are used today, so one more pays.
        PlayerPrefs.SetInt("seeCount", 23);
        string paid = s.Run("click shopLayer/img_top/Diamond/btn_add\nwait 0.1\nshow");
        Assert.Equal("15", Value(paid, "shopLayer/img_top/Diamond/txt_diamond"));
        Assert.True(Find("shopLayer/getDiamondEffect").gameObject.activeSelf);
        Assert.Equal(24, PlayerPrefs.GetInt("seeCount"));

        s.Run("click shopLayer/img_top/Diamond/btn_add\nwait 0.1");
        // The 25th ad of the day pays nothing.
        Assert.Equal(15, PlayerPrefs.GetInt("Diamond"));

        // A new day, as the time service tells it, starts the count again.
        PlayerPrefs.SetString("_time", "2000-01-01");
        s.Run("click shopLayer/img_top/Diamond/btn_add\nwait 0.1");
        Assert.Equal(25, PlayerPrefs.GetInt("Diamond"));
        // The stored day becomes today and the count restarts at 1.
        Assert.Equal(today, PlayerPrefs.GetString("_time"));
        Assert.Equal(1, PlayerPrefs.GetInt("seeCount"));
        Assert.Equal("25", Value(s.Run("click shopLayer/img_top/btn_back\nwait 0.6\nshow"), "beginLayer/Diamond/txt_diamond"));
        Assert.Empty(Engine.Errors);
    }
}

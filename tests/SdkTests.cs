using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using static Play;

/// <summary>Jobs 6 (interstitial), 7 (revive by ad), 10 (remove ads) and 12 (diamond store): the ads and
/// the store played through the start's scene. The device start (job 2) is in RunTests.</summary>
public class SdkTests
{
    static int Interstitials(string dir)
    {
        // FileShare.ReadWrite lets the log be read while the session still writes it. Only lines
        // of closed interstitials are counted.
        using (var r = new StreamReader(new FileStream(Path.Combine(dir, "Player.log"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            return r.ReadToEnd().Split('\n').Count(l => l.StartsWith("Ads: interstitial") && l.TrimEnd().EndsWith(" closed"));
    }

    static string Diamonds(Session s) => Value(s.Do("show"), "buyLayer/img_top/txt_diamond");

    [Fact]
    public void ReviveByAdOnlyOnce60SecondsHavePassed()
    {
        Session s = Running();
        // Only about 4 s have passed, under the 60 s an ad needs, so the ad revive is refused.
        s.Run("wait 3\nhit xwcj_cj_p_01\nwait 1\nclick stopLayer/center/btn_adv\nwait 0.5");
        Assert.Equal("layers: playLayer stopLayer", Layers(s.Do("show")));
        // 55 + 3 + 1 more seconds bring the second crash past 60 s.
        s.Run("wait 55\nclick playLayer/optGroup/btn_restart\nwait 3\nhit xwcj_cj_p_01\nwait 1");
        string back = s.Run("click stopLayer/center/btn_adv\nwait 0.5\nshow");
        Assert.Equal("layers: playLayer", Layers(back));
        Assert.Contains("craft: on", back);
        Assert.Equal(1, Global.resumeCount);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void InterstitialAfterCountdownOnlyOnce60SecondsHavePassed()
    {
        string dir = NewDir();
        Session s = Running(dir);
        // The first countdown ends well inside 60 s, so it shows no interstitial.
        s.Run("wait 3\nhit xwcj_cj_p_01\nwait 7");
        Assert.Equal("layers: playLayer", Layers(s.Do("show")));
        Assert.Equal(0, Interstitials(dir));
        s.Run("wait 50\nclick playLayer/optGroup/btn_restart\nwait 3\nhit xwcj_cj_p_01\nwait 1");
        Assert.Equal(0, Interstitials(dir));
        // The second countdown ends past 60 s and shows exactly one.
        Assert.Equal("layers: playLayer", Layers(s.Run("wait 6\nshow")));
        Assert.Equal(1, Interstitials(dir));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void DiamondStoreAdAddsTwoPacksPaidOnlyWhenStorePaysBackReturns()
    {
        Session s = Begin();
        PlayerPrefs.SetInt("Diamond", 5);
        string store = s.Run("click beginLayer/Diamond/btn_add\nshow");
        Assert.Equal("layers: buyLayer", Layers(store));
        Assert.Contains("craft: off", store);
        Assert.Equal("5", Value(store, "buyLayer/img_top/txt_diamond"));

        s.Run("click buyLayer/img_top/btn_adv\nwait 0.1");
        // The store's ad gives 2 diamonds: 5 + 2 = 7.
        Assert.Equal("7", Diamonds(s));
        Assert.True(Engine.Objects.First(o => o.name == "getDiamondEffect" && o.transform.parent.name == "buyLayer").activeSelf);

        string[] packs = { "btn_200", "btn_500", "btn_900" };
        foreach (string b in packs)
            s.Do("click buyLayer/center/img_center/" + b);
        // Unpaid purchases add nothing, either on screen or saved.
        Assert.Equal("7", Diamonds(s));
        Assert.Equal(7, PlayerPrefs.GetInt("Diamond"));

        Store.Pays = true;
        string seen = "";
        // Run prints nothing for a click, so each entry is just the count: 7 + 200, then + 500,
        // then + 900.
        foreach (string b in packs)
            seen += s.Run("click buyLayer/center/img_center/" + b) + Diamonds(s) + " ";
        Assert.Equal("207 707 1607 ", seen);

        string begin = s.Run("click buyLayer/img_top/btn_back\nwait 1\nshow");
        Assert.Equal("layers: beginLayer", Layers(begin));
        Assert.Equal("1607", Value(begin, "beginLayer/Diamond/txt_diamond"));
        Assert.Contains("craft: on", begin);
        // Gems got in the shop show when the store opens again.
        string again = s.Run("click beginLayer/btn_shop\nwait 1.2\nclick shopLayer/img_top/Diamond/btn_add\nwait 0.1\nclick shopLayer/img_top/btn_back\nwait 1\nclick beginLayer/Diamond/btn_add\nshow");
        // The shop's ad gave 10: 1607 + 10 = 1617.
        Assert.Equal("1617", Value(again, "buyLayer/img_top/txt_diamond"));
        Assert.Equal("layers: playLayer", Layers(s.Run("click buyLayer/img_top/btn_back\nwait 1\npress 360 640\nshow")));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void RemoveAdsRefusedUnpaidAndOncePaidStopsInterstitials()
    {
        string dir = NewDir();
        Session s = Begin(dir);
        // Waiting 55 s first puts the countdown at the end past 60 s, where an interstitial would
        // otherwise show.
        s.Run("wait 55\npress 360 640\nwait 1\nclick playLayer/btn_pause\nclick pauseLayer/btn_dropadv");
        // Refused while the store does not pay.
        Assert.Equal(0, PlayerPrefs.GetInt("noads"));
        Store.Pays = true;
        s.Do("click pauseLayer/btn_dropadv");
        Assert.Equal(1, PlayerPrefs.GetInt("noads"));
        s.Run("click pauseLayer/btn_continue\nwait 3\nhit xwcj_cj_p_01\nwait 7");
        // The countdown reached the ad (which restarts the 60 s) and showed none.
        Assert.InRange(Global.countTime, 0, 5);
        Assert.Equal(0, Interstitials(dir));
        Assert.Empty(Engine.Errors);
    }
}

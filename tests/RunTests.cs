using UnityEngine;
using Xunit;
using static Play;

/// <summary>Jobs 1-8, 10 and 14 played through the start's scene, then the rules they rest on.</summary>
public class RunTests
{
    [Fact]
    public void LaunchShowsIntroThenLogoThenBeginScreen()
    {
        Session s = Start();
        // The launch steps add up: the video by 1 s, the logo by 3.5 s and the begin screen by 6
        // s, which is why other tests wait 6.
        Assert.Contains("logo: video", s.Run("wait 1\nshow"));
        string logo = s.Run("wait 2.5\nshow");
        Assert.Contains("logo/img_logo [logo]", logo);
        Assert.Contains("craft: off", logo);
        string begin = s.Run("wait 2.5\nshow");
        Assert.Equal("layers: beginLayer", Layers(begin));
        Assert.Contains("craft: on", begin);
        Assert.Contains("music: bg_begin playing", begin);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PressInStartStripStartsRunShowingSavedDiamonds()
    {
        Session s = Start();
        // Set before the 6 s wait, so the begin screen reached afterwards shows 7.
        PlayerPrefs.SetInt("Diamond", 7);
        string begin = s.Run("wait 6\nshow");
        Assert.Equal("7", Value(begin, "beginLayer/Diamond/txt_diamond"));
        // Below and above the strip (screen y 500..780) a press does nothing.
        Assert.Equal("layers: beginLayer", Layers(s.Run("press 360 300\nrelease\npress 360 1000\nrelease\nshow")));
        // A press alone, with no release, starts the run on this platform.
        string run = s.Run("press 360 640\nshow");
        Assert.Equal("layers: playLayer", Layers(run));
        Assert.Equal(0, Score(run));
    }

    [Fact]
    public void AndroidFirstTapSignsInThenStartsRun()
    {
        Session s = Start(platform: RuntimePlatform.Android);
        s.Do("wait 6");
        // On Android the first press only signs in and leaves the begin screen up. The release
        // that follows starts the run.
        Assert.Equal("layers: beginLayer", Layers(s.Run("press 360 640\nshow")));
        Assert.True(Global.login);
        Assert.Equal("layers: playLayer", Layers(s.Run("release\nshow")));
    }

    [Fact]
    public void RunScoresPassedSectionsAndShowsSpeedTipAt30()
    {
        Session s = Running();
        string run = s.Run("wait 8\nshow");
        // At 8 s the score is past zero but still under 30, the point where the speed tip appears.
        Assert.InRange(Score(run), 1, 29);
        Assert.Contains("music: bg_play playing", run);
        Assert.True(CraftZ(run) > 20);
        // 33 s in all is enough to pass 30.
        s.Do("wait 25");
        string tip = s.Do("show");
        Assert.True(Score(tip) >= 30);
        Assert.Contains("playLayer/speed/font_speed [font_speed]", tip);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SidewaysDragTurnsCraftOneDegreeEvery3Px()
    {
        Session s = Running();
        string right = s.Run("move 390 640\nshow");
        // 390 is 30 px right of the 360 centre, and 30 / 3 = 10 degrees. 330 mirrors it to -10.
        Assert.Contains("angle 10 ", right);
        Assert.Contains("craft: on at (0.06, -0.32,", right);
        Assert.Contains("angle -10 ", s.Run("move 330 640\nshow"));
    }

    [Fact]
    public void PickupsDiamondShieldPulseAndSpeedUp()
    {
        Session s = Running();
        s.HitNext("sqw_zuanshi");
        Assert.Equal("1", Value(s.Do("show"), "playLayer/Diamond/txt_diamond"));

        s.HitNext("Box002");
        // The shield counts down from 5 s, so a frame later it reads between 4.9 and 5. A crash
        // inside it keeps the run going.
        Assert.InRange(float.Parse(Value(s.Do("show"), "playLayer/GroupTime/EnergyTime")), 4.9f, 5);
        s.Do("hit xwcj_cj_p_01");
        string shielded = s.Run("wait 1\nshow");
        Assert.Equal("layers: playLayer", Layers(shielded));
        Assert.Contains("craft: on", shielded);

        s.HitNext("sqw_leidian");
        // The pulse lasts 3 s and leaves rotateTag false.
        Assert.InRange(float.Parse(Value(s.Do("show"), "playLayer/GroupTime/PulseTime")), 2.9f, 3);
        Assert.False(Global.rotateTag);

        s.HitNext("sqw_jt");
        string fast = s.Do("show");
        Assert.InRange(float.Parse(Value(fast, "playLayer/GroupTime/SpeedTime")), 1.9f, 2);
        string after = s.Run("wait 1\nshow");
        // While sped up, the score rises in even steps, so the gain over one second must be
        // positive and even.
        int gained = Score(after) - Score(fast);
        Assert.NotNull(Value(after, "playLayer/txt_green_ob"));
        Assert.True(gained > 0 && gained % 2 == 0, "gained " + gained);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void CrashBanksDiamondsShowsUnlockThenCountdownThenResult()
    {
        Session s = Running();
        s.HitNext("sqw_zuanshi");
        // 10 is the first unlock target, so the crash below lands on the tip for that unlock.
        while (Score(s.Do("show")) < 10)
            s.Do("wait 0.5");
        int score = Score(s.Do("show"));
        s.Do("hit xwcj_cj_p_01");
        string stop = s.Run("wait 1\nshow");
        Assert.Equal("layers: playLayer stopLayer", Layers(stop));
        Assert.Equal("10", Value(stop, "stopLayer/tip/bg/txt_group/score"));
        Assert.Contains("stopLayer/tip/bg/di/plane [plane_red]", stop);
        Assert.Contains("craft: off", stop);
        // The one diamond picked up is banked on the crash.
        Assert.Equal(1, PlayerPrefs.GetInt("Diamond"));
        // OK closes the tip and starts the countdown. 6 s later the result replaces the stop
        // screen.
        Assert.Contains("stopLayer/center/progress_bar", s.Run("click stopLayer/tip/bg/btn_ok\nwait 0.5\nshow"));
        string result = s.Run("wait 6\nshow");
        Assert.Equal("layers: playLayer", Layers(result));
        Assert.Equal("#" + score, Value(result, "playLayer/groupBest/txt_yellow_ob"));
        // No best was saved before, so this score is flagged as a new record.
        Assert.Contains("playLayer/groupBest/new_record [new_record]", result);
        Assert.Equal(score, PlayerPrefs.GetInt("HisScore"));
    }

    [Fact]
    public void ReviveFor20DiamondsOnceARun()
    {
        Session s = Running();
        // 25 - 20 leaves the 5 checked below.
        PlayerPrefs.SetInt("Diamond", 25);
        s.Run("wait 3\nhit xwcj_cj_p_01\nwait 1");
        string back = s.Run("click stopLayer/center/btn_costDia\nwait 0.5\nshow");
        Assert.Equal("layers: playLayer", Layers(back));
        Assert.Contains("craft: on", back);
        Assert.Equal(5, PlayerPrefs.GetInt("Diamond"));
        float z = CraftZ(back);
        // The run goes on after the revive: one second moves the craft more than 3 units.
        Assert.True(CraftZ(s.Run("press 360 640\nwait 1\nshow")) > z + 3);
        // A second crash in the same run goes straight to the result.
        string result = s.Run("hit xwcj_cj_p_01\nwait 1\nshow");
        Assert.Equal("layers: playLayer", Layers(result));
        Assert.NotNull(Value(result, "playLayer/groupBest/txt_yellow_ob"));
    }

    [Fact]
    public void ReviveRefusedWithFewerThan20Diamonds()
    {
        Session s = Running();
        // One short of the 20 a revive costs, so nothing is taken.
        PlayerPrefs.SetInt("Diamond", 19);
        s.Run("wait 3\nhit xwcj_cj_p_01\nwait 1\nclick stopLayer/center/btn_costDia");
        Assert.Equal("layers: playLayer stopLayer", Layers(s.Do("show")));
        Assert.Equal(19, PlayerPrefs.GetInt("Diamond"));
    }

    [Fact]
    public void ResultScreenRestartsAtOnceOrGoesBack()
    {
        Session s = Running();
        // The 7 s covers the 1 s to the stop screen and the 6 s countdown that ends on the result.
        s.Run("wait 6\nhit xwcj_cj_p_01\nwait 7");
        string restart = s.Run("click playLayer/optGroup/btn_restart\nwait 1\nshow");
        Assert.Equal("layers: playLayer", Layers(restart));
        // Restart clears the best line and the score, and the craft moves off again at once.
        Assert.Null(Value(restart, "playLayer/groupBest/txt_yellow_ob"));
        Assert.Equal(0, Score(restart));
        Assert.True(CraftZ(restart) > 0);
        s.Run("hit xwcj_cj_p_01\nwait 7");
        string begin = s.Run("click playLayer/optGroup/btn_back\nwait 1\nshow");
        Assert.Equal("layers: beginLayer", Layers(begin));
        // Back puts the craft on the begin screen in its starting pose.
        Assert.Contains("craft: on at (0.00, -0.32, -0.46) angle 0", begin);
        Assert.Equal("layers: playLayer", Layers(s.Run("press 360 640\nshow")));
    }

    [Fact]
    public void PauseStopsTimeAndMusicThenContinueSoundAndMenu()
    {
        Session s = Running();
        string paused = s.Run("wait 2\nclick playLayer/btn_pause\nshow");
        Assert.Equal("layers: playLayer pauseLayer", Layers(paused));
        string still = s.Run("wait 1\nshow");
        // An unchanged z over a second shows that time is stopped.
        Assert.Equal(CraftZ(paused), CraftZ(still));
        Assert.Contains("music: bg_play stopped", still);
        string muted = s.Run("click pauseLayer/btn_voice\nwait 0.1\nshow");
        Assert.Contains("pauseLayer/btn_voice/img_mute [mute]", muted);
        // The mute choice is saved at once.
        Assert.Equal(1, PlayerPrefs.GetInt("mute"));
        string going = s.Run("click pauseLayer/btn_continue\nwait 1\nshow");
        Assert.Equal("layers: playLayer", Layers(going));
        Assert.Contains("music: bg_play playing muted", going);
        Assert.True(CraftZ(going) > CraftZ(paused) + 3);
        Assert.Equal("layers: beginLayer", Layers(s.Run("click playLayer/btn_pause\nclick pauseLayer/btn_menu\nwait 1\nshow")));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SecondStartKeepsBestScoreDiamondsAndSound()
    {
        string dir = NewDir();
        Session s = Running(dir);
        s.HitNext("sqw_zuanshi");
        // Mute and the diamond are saved, so they must survive the new start in the same folder.
        s.Run("wait 6\nclick playLayer/btn_pause\nclick pauseLayer/btn_voice\nclick pauseLayer/btn_continue\nhit xwcj_cj_p_01\nwait 7");
        int best = PlayerPrefs.GetInt("HisScore");
        Assert.True(best > 0);

        Session again = Begin(dir);
        string begin = again.Do("show");
        Assert.Equal("1", Value(begin, "beginLayer/Diamond/txt_diamond"));
        Assert.Contains("music: bg_begin playing muted", begin);
        string result = again.Run("press 360 640\nhit xwcj_cj_p_01\nwait 7\nshow");
        // The saved best stays as the shown best, and the second run flags no record.
        Assert.Equal("#" + best, Value(result, "playLayer/groupBest/txt_yellow_ob"));
        Assert.DoesNotContain("new_record", result);
    }

    [Fact]
    public void StopScreenStepsThroughEveryUnlockWithinTheLists()
    {
        Session s = Running();
        s.Do("wait 3");
        // 200 is past every target, so the stop screen steps through all seven unlocks in turn.
        Global.score = 200;
        string seen = Value(s.Run("hit xwcj_cj_p_01\nwait 1\nshow"), "stopLayer/tip/bg/txt_group/score");
        for (int i = 0; i < 6; i++)
            seen += " " + Value(s.Run("click stopLayer/tip/bg/btn_ok\nshow"), "stopLayer/tip/bg/txt_group/score");
        // Craft at 10, 45, 80, 115, 150, then scenes at 30 and 180.
        Assert.Equal("10 45 80 115 150 30 180", seen);
        // OK on the last unlock moves on to the countdown.
        Assert.Contains("stopLayer/center/progress_bar", s.Run("click stopLayer/tip/bg/btn_ok\nshow"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ShieldEndsAfterFiveSecondsAndCrashesCountAgain()
    {
        Session s = Running();
        s.HitNext("Box002");
        // 5.2 s outlasts the 5 s shield, so its timer is gone and the next crash stops the run.
        Assert.Null(Value(s.Run("wait 5.2\nshow"), "playLayer/GroupTime/EnergyTime"));
        Assert.Equal("layers: playLayer stopLayer", Layers(s.Run("hit xwcj_cj_p_01\nwait 1\nshow")));
    }

    [Fact]
    public void StartCommandsReportWhatTheyCannotDo()
    {
        Session s = Start();
        s.Do("wait 0.1");
        Assert.StartsWith("usage:", s.Do("jump"));
        Assert.StartsWith("usage:", s.Do("wait soon"));
        Assert.Equal("not found: nowhere", s.Do("click nowhere"));
        // Before a run, the pause button exists but is inactive.
        Assert.Equal("not active: playLayer/btn_pause", s.Do("click playLayer/btn_pause"));
        Assert.Equal("craft not active", s.Do("hit sqw_zuanshi"));
        s.Do("wait 6");
        // On the begin screen the craft is active, but no diamond lies ahead.
        Assert.Equal("no sqw_zuanshi ahead", s.Do("hit sqw_zuanshi"));
    }
}

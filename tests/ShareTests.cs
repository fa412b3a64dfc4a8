using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

/// <summary>Job 9, the share, played through the start's scene, then its error paths.</summary>
public class ShareTests
{
    /// <summary>A run ended on its first obstacle and left on the result screen.</summary>
    static Session Result(string dir)
    {
        Session s = Running(dir);
        s.HitNext("xwcj_cj_p_01");
        s.Do("wait 7");
        return s;
    }

    static string LastLog(string dir)
    {
        // A shared read, because the session still holds the log open for writing.
        using (var r = new StreamReader(new FileStream(Path.Combine(dir, "Player.log"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            return r.ReadToEnd().TrimEnd().Split('\n').Last();
    }

    static Texture2D Shown()
    {
        return (Texture2D)Engine.Objects.First(o => o.name == "img" && o.transform.parent.name == "img_bg").GetComponent<Image>().sprite.texture;
    }

    [Fact]
    public void ShareShowsScreenshotThenSharesToEachPlatform()
    {
        string dir = NewDir();
        Session s = Result(dir);
        Assert.Equal("layers: playLayer", Layers(s.Do("show")));
        // A red background marks the capture, and pixel (5, 5) is checked against it.
        Camera.main.backgroundColor = new Color(1, 0, 0, 1);
        string[] buttons = { "btn_wx", "btn_wxZone", "btn_qq", "btn_qqZone" };
        string[] platforms = { "WeChat", "WeChatMoments", "QQ", "QZone" };
        for (int i = 0; i < 4; i++)
        {
            Assert.Contains("playLayer/shareNode/img_bg/img", s.Run("click playLayer/optGroup/btn_share\nwait 0.1\nshow"));
            Texture2D shown = Shown();
            // The capture is full screen, 720 by 1280.
            Assert.Equal(720, shown.width);
            Assert.Equal(1280, shown.height);
            Assert.Equal(new Color(1, 0, 0, 1), shown.GetPixel(5, 5));
            Texture2D file = new Texture2D(2, 2);
            // The capture is also written as ScreenShot.png in the session folder.
            Assert.True(file.LoadImage(File.ReadAllBytes(Path.Combine(dir, "ScreenShot.png"))));
            Assert.Equal(1280, file.height);

            // Picking a platform closes the share panel and logs the outcome as the last line.
            Assert.DoesNotContain("shareNode", s.Run("click playLayer/shareNode/bottom/" + buttons[i] + "\nshow"));
            Assert.Equal("share " + platforms[i] + ": Success", LastLog(dir));
        }
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ShareWithoutTheScreenshotFileReportsFailure()
    {
        string dir = NewDir();
        Session s = Result(dir);
        s.Run("click playLayer/optGroup/btn_share\nwait 0.1");
        // Deleted after the capture, so the share has no file to send, logs Fail and still closes.
        File.Delete(Path.Combine(dir, "ScreenShot.png"));
        Assert.DoesNotContain("shareNode", s.Run("click playLayer/shareNode/bottom/btn_qq\nshow"));
        Assert.Equal("share QQ: Fail", LastLog(dir));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SecondShareShowsTheNewScreenNotTheFirstCapture()
    {
        Session s = Result(NewDir());
        Camera.main.backgroundColor = new Color(1, 0, 0, 1);
        s.Run("click playLayer/optGroup/btn_share\nwait 0.1\nclick playLayer/shareNode/bottom/btn_wx");
        Camera.main.backgroundColor = new Color(0, 0, 1, 1);
        s.Run("click playLayer/optGroup/btn_share\nwait 0.1");
        // Blue proves the second share captured again rather than reusing the red image.
        Assert.Equal(new Color(0, 0, 1, 1), Shown().GetPixel(5, 5));
    }
}

using cn.sharesdk.unity3d;
using UnityEngine;

/// <summary>
/// Shares the result screenshot to WeChat, WeChat Moments, QQ and QZone through the ShareSDK
/// component, and logs the outcome it reports.
/// </summary>
public static class SdkShareHelper {
    static ShareSDK ssdk;

    public static void init(GameObject shareSdkObject) {
        ssdk = shareSdkObject.GetComponent<ShareSDK>();
        ssdk.shareHandler = OnShareResult;
    }

    public static void WxShare() {
        Share(PlatformType.WeChat);
    }

    public static void WxQuanShare() {
        Share(PlatformType.WeChatMoments);
    }

    public static void QQShare() {
        Share(PlatformType.QQ);
    }

    public static void QQZoneShare() {
        Share(PlatformType.QZone);
    }

    static void Share(PlatformType type) {
        ShareContent content = new ShareContent();
        content.title = "Score";
        content.text = "Score: " + Global.score;
        content.imagePath = ScreenShot.GetScreenShotPath();
        ssdk.ShareContent(type, content);
    }

    static void OnShareResult(ResponseState state, PlatformType type, ShareContent content) {
        Debug.Log("share " + type + ": " + state);
    }
}

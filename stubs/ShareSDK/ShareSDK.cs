// Stand-in for the ShareSDK social share library: takes the content and reports the outcome at once; nothing leaves the machine.
using System.IO;
using UnityEngine;

namespace cn.sharesdk.unity3d {
    public enum PlatformType { WeChat, WeChatMoments, QQ, QZone }

    public enum ResponseState { Success, Fail }

    public class ShareContent {
        public string title;
        public string text;
        public string imagePath;
    }

    /// <summary>
    /// A component on a scene object. A share succeeds when the content has a title and text and
    /// its image file exists; otherwise it fails.
    /// </summary>
    public class ShareSDK : MonoBehaviour {
        public delegate void EventHandler(ResponseState state, PlatformType type, ShareContent content);
        public EventHandler shareHandler;

        public void ShareContent(PlatformType type, ShareContent content) {
            bool complete = !string.IsNullOrEmpty(content.title) && !string.IsNullOrEmpty(content.text) && File.Exists(content.imagePath);
            shareHandler(complete ? ResponseState.Success : ResponseState.Fail, type, content);
        }
    }
}

/*
 * Gathers the ad app and unit identifiers and the in-app product identifiers as compile-time
 * constants in one static class.
 */
using UnityEngine;

namespace MainGame
{
    /// <summary>
    /// The last four constants are store product ids; the three gold ones share one comment but
    /// each holds its own id.
    /// </summary>
    static class AppConfig
    {
        // 应用id， 必填。如果没有广告不要打开。
        public const string appID = "YOUR_ADMOB_APP_ID";

        // 宣传铺
        public const string bannerID = "YOUR_BANNER_AD_UNIT_ID";

        // 插屏
        public const string interstitialID = "YOUR_INTERSTITIAL_AD_UNIT_ID";

        // 激励视频
        public const string rewardID = "YOUR_REWARDED_AD_UNIT_ID";

        // 去广告
        public const string noadsID = "selnera_space_vortex_004";

        // 背包
        public const string gold_200 = "selnera_space_vortex_001";

        // 背包
        public const string gold_500 = "selnera_space_vortex_002";

        // 背包
        public const string gold_900 = "selnera_space_vortex_003";
    }
}

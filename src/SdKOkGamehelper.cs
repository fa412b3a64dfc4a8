using System;
using Ads;
using MainGame;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The game's door to the ads, the store, the game service and sharing; created on first use.
/// </summary>
public class SdKOkGamehelper
{
    static SdKOkGamehelper instance;
    public static SdKOkGamehelper Instance
    {
        get { return instance ?? (instance = new SdKOkGamehelper()); }
    }

    ILTGameService gameService = new GooglePlayGameService();
    RewardedAd rewardedAd;
    InterstitialAd interstitialAd;

    RollyCanvas Canvas
    {
        get { return Camera.main.GetComponent<cameraFollow>().m_Sphere.GetComponent<SphereControl>().m_canvas.GetComponent<RollyCanvas>(); }
    }

    /// <summary>
    /// Sets up the ads and registers the store's products: remove-ads is bought once, diamond
    /// packs any number of times.
    /// </summary>
    public void InitSDK()
    {
        MobileAds.Initialize(AppConfig.appID);
        rewardedAd = new RewardedAd(AppConfig.rewardID);
        interstitialAd = new InterstitialAd(AppConfig.interstitialID);
        IAPProduct[] products = {
            new IAPProduct { productID = AppConfig.noadsID, productType = ProductType.NonConsumable },
            new IAPProduct { productID = AppConfig.gold_200, productType = ProductType.Consumable },
            new IAPProduct { productID = AppConfig.gold_500, productType = ProductType.Consumable },
            new IAPProduct { productID = AppConfig.gold_900, productType = ProductType.Consumable },
        };
        foreach (IAPProduct product in products)
            Store.Register(product.productID, product.productType);
    }

    /// <summary>
    /// Signs in through the game service; Global.login is set once it succeeds, and a failed
    /// sign-in is tried again on the next tap.
    /// </summary>
    public void init()
    {
        gameService.Login(() => Global.login = true, () => { });
    }

    /// <summary>
    /// Rewarded ad; the reward goes to onReward, or to the shop's ad gems when none is given.
    /// </summary>
    public void playAdVideo(Action onReward = null)
    {
        rewardedAd.Show(onReward ?? Canvas.getShop().OnFinished);
    }

    /// <summary>
    /// Rewarded ad whose reward revives the run.
    /// </summary>
    public void playAdVideo_dead()
    {
        rewardedAd.Show(Canvas.getStop().Finished);
    }

    /// <summary>
    /// Interstitial ad, none once remove-ads has been bought.
    /// </summary>
    public void playAdInsert()
    {
        if (PlayerPrefs.GetInt("noads") == 0)
            interstitialAd.Show();
    }

    /// <summary>
    /// Buys a product through the store; onPaid runs only if it is paid for.
    /// </summary>
    public void Buy(string productID, Action onPaid)
    {
        Store.Purchase(productID, paid => { if (paid) onPaid(); });
    }

    public void Share()
    {
        Canvas.getPlayer().StartCoroutine("CaptureScreen");
    }
}

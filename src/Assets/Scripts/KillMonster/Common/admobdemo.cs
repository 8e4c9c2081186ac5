/*
 * Wraps a banner and a rewarded video behind one shared instance: the banner is shown or hidden on
 * request, and an earned reward calls GameController.instance.BonusOK.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class admobdemo : MonoBehaviour
{
    #region [Properties]
    public static admobdemo instance  = null;
    public BannerView banner = new BannerView();
    private RewardedAd bonusad = new RewardedAd();
    #endregion

    #region [Event]
    private void Awake()
    {
        instance = this;
    }
    #endregion

    #region [Method]
    public void showbanner()
    {
        banner.Show();
    }

    public void hidebanner()
    {
        banner.Hide();
    }

    // 看完獎勵影片就可以繼續遊戲
    public void showbonusad()
    {
        bonusad.Show(OnBonusReward);
    }

    private void OnBonusReward(Reward reward)
    {
        GameController.instance.BonusOK();
    }
    #endregion
}

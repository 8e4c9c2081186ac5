// Stand-in for the AdMob ad service (GoogleMobileAds), which can't be had here: the banner only keeps whether it
// shows; a rewarded video counts as watched at once and reports its reward to the caller.
using System;

namespace GoogleMobileAds.Api
{
    public class Reward
    {
        public double Amount;
    }

    public class BannerView
    {
        public bool IsShowing { get; private set; }

        public void Show()
        {
            IsShowing = true;
        }

        public void Hide()
        {
            IsShowing = false;
        }
    }

    public class RewardedAd
    {
        public void Show(Action<Reward> userRewardEarnedCallback)
        {
            userRewardEarnedCallback(new Reward { Amount = 1 });
        }
    }
}

/*
 * Wraps the Google Mobile Ads banner, interstitial and rewarded video. Awake starts the SDK with
 * the platform's app id, and InitAdManager runs next. ShowBanner and ShowInterstitial do nothing
 * until InitAdManager completes, and it stops early when the platform has no configured id.
 * Loading flags stop duplicate requests, and each ad is requested again after it closes or is
 * found not ready. Rewarded results go to AdListener with the reward type saved when the video was
 * shown.
 */
using System;
using GoogleMobileAds.Api;
using FENLEVIA.BoomThrow.Data;
using FENLEVIA.BoomThrow.Ingame;
using FENLEVIA.BoomThrow.Sound;
using FENLEVIA.BoomThrow.UI;
using FENLEVIA.Util;
using UnityEngine;

namespace FENLEVIA.BoomThrow.Native
{
	public class AdManager : Singleton<AdManager>
	{
		public AdListener adListener;

		private AdMobSetting _admobSetting;
		private RuntimePlatform _runtimePlatform;

		private UserInfo _userInfo;
		private AdInfo _adInfo;

		//Admob
		private BannerView _bannerView;
		private InterstitialAd _interstitial;
		private RewardBasedVideoAd _rewardBasedVideo;

		public Action<bool> OnChangedAvailableVideo;

		/// <summary>
		/// Set only at the end of a full InitAdManager; it stays false on platforms without an app
		/// id.
		/// </summary>
		private bool isInit = false;

		private bool _isBannerLoaded = false;

		/// <summary>
		/// What the game last asked for, kept apart from load state so that a banner finishing its
		/// load later can be hidden to match.
		/// </summary>
		private bool _isShownBanner = false;

		public bool isShowingInter { get; private set; }

		private bool isInterLoading = false;

		private bool _isLoadingVideo;

		private RewardType _currRewardType;

		/// <summary>
		/// Cleared when a video starts and set by the reward callback; the close handler reads it
		/// to decide whether to report a failed view.
		/// </summary>
		private bool _isRewarded = false;

		void Awake ()
		{
			_admobSetting = SdbInstance<AdMobSetting>.Get ();

			var appId = _admobSetting.appId[Application.platform];
			MobileAds.Initialize (appId);
		}

		public void InitAdManager ()
		{
			_userInfo = Singleton<GameDataManager>.Instance.userInfo;
			_adInfo = Singleton<GameDataManager>.Instance.adInfo;
			_rewardBasedVideo = RewardBasedVideoAd.Instance;

			adListener.PreInit ();

			_runtimePlatform = Application.platform;
			if (!_admobSetting.appId.ContainsKey (_runtimePlatform))
				return;

			LinkingRewardVideo ();

			if (!_userInfo.isRemovedAd)
			{
				// The banner request waits one second, while the interstitial and rewarded video
				// are requested at once. Players who removed ads get only the rewarded video.
				Invoke ("RequestBanner", 1f);
				RequestInterstitial ();
			}

			RequestRewardedVideo ();

			isInit = true;
		}

		public void ShowBanner (bool isShow, float delay = 0f)
		{
			if (!isInit)
				return;

			if (isShow)
			{
				if (_userInfo.isRemovedAd)
					return;
				
				if (_isBannerLoaded)
				{
					if (delay == 0f)
					{
						_bannerView.Show ();
						_bannerView.SetPosition (AdPosition.Bottom);
					}
					else
					{
						// The delayed path re-checks _isShownBanner when the timer fires, so a
						// hide requested in between wins.
						Invoke ("DelayShowBanner", delay);
					}
				}
				else
				{
					// Not loaded yet, so a load is requested; the load handler hides the banner
					// again if _isShownBanner, set just below, is false.
					RequestBanner ();
				}
			}
			else
			{
				if (_isBannerLoaded)
					_bannerView.Hide ();
			}

			_isShownBanner = isShow;
		}

		private void DelayShowBanner ()
		{
			if (_bannerView == null)
				return;

			if (_isShownBanner)
			{
				_bannerView.Show ();
				_bannerView.SetPosition (AdPosition.Bottom);
			}
		}

		#region ADMOB

		#region BANNER

		private void RequestBanner ()
		{
			// The view is built once and reused; later calls only issue a new load request on the
			// same view.
			if (_bannerView == null)
			{
				var bannerId = _admobSetting.bannerId[_runtimePlatform];

				// Create a 320x50 banner at the bottom of the screen.
				_bannerView = new BannerView (bannerId, AdSize.Banner, AdPosition.Bottom);
				// Called when an ad request has successfully loaded.
				_bannerView.OnAdLoaded += HandleBannerOnAdLoaded;
				// Called when an ad request failed to load.
				_bannerView.OnAdFailedToLoad += HandleBannerOnAdFailedToLoad;
			}

			// Create an empty ad request.
			var request = new AdRequest.Builder ().Build ();

			// Load the banner with the request.
			_bannerView.LoadAd (request);
		}

		private void HandleBannerOnAdLoaded (object sender, EventArgs e)
		{
			Debug.Log ("[QX] Ad Banner Loaded");
			_isBannerLoaded = true;

			_bannerView.SetPosition (AdPosition.Bottom);

			if (!_isShownBanner)
				_bannerView.Hide ();
		}

		private void HandleBannerOnAdFailedToLoad (object sender, AdFailedToLoadEventArgs e)
		{
			Debug.Log ("[QX] Ad Banner Failed: " + e.Message);

			_isBannerLoaded = false;
		}

		#endregion
		
		#region INTERSTITIAL

		public void ShowInterstitial ()
		{
			if (!isInit)
				return;

			if (_userInfo.isRemovedAd)
				return;

			if (_interstitial == null)
			{
				RequestInterstitial ();
				return;
			}

			if (!_interstitial.IsLoaded ())
			{
				RequestInterstitial ();
			}
			else
			{
				// isShowingInter stays true until the close handler clears it.
				isShowingInter = true;
				
				_interstitial.Show ();
				RequestInterstitial ();
			}
		}

		public void RequestInterstitial ()
		{
			// Skips while a load is in flight or a loaded ad is waiting, so repeated calls don't
			// build a second ad while one is pending or ready.
			if (isInterLoading || (_interstitial != null && _interstitial.IsLoaded ()))
				return;

			Debug.Log ("[QX] Intersitial REQUEST!!");
			isInterLoading = true;

			var interstitialId = _admobSetting.interId[_runtimePlatform];
			_interstitial = new InterstitialAd (interstitialId);

			_interstitial.OnAdLoaded += HandleInterOnAdLoaded;
			_interstitial.OnAdFailedToLoad += HandleInterOnAdFailedToLoad;
			_interstitial.OnAdOpening += HandleInterOnAdOpened;
			_interstitial.OnAdClosed += HandleInterOnAdClosed;

			var request = new AdRequest.Builder ().Build ();
			_interstitial.LoadAd (request);
		}

		private void HandleInterOnAdLoaded (object sender, EventArgs e)
		{
			isInterLoading = false;
		}

		private void HandleInterOnAdFailedToLoad (object sender, AdFailedToLoadEventArgs e)
		{
			isInterLoading = false;
		}

		private void HandleInterOnAdOpened (object sender, EventArgs e)
		{
			Debug.Log ("[QX] INTER OPENDED!!");
		}

		private void HandleInterOnAdClosed (object sender, EventArgs e)
		{
			Debug.Log ("[QX] INTER CLOSED!!");
			isShowingInter = false;
			
			((InterstitialAd) sender).Destroy ();
			if (sender == _interstitial)
				_interstitial = null;
		}

		#endregion

		#region REWARD VIDEO

		private void LinkingRewardVideo ()
		{
			_rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
			_rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
			_rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
			_rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
			_rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
			_rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
		}

		private void HandleRewardBasedVideoLoaded (object sender, EventArgs e)
		{
			Debug.Log ("[QX] Reward VIDEO LOADED!!");
			_isLoadingVideo = false;

			if (OnChangedAvailableVideo != null)
				OnChangedAvailableVideo (true);
		}

		private void HandleRewardBasedVideoFailedToLoad (object sender, AdFailedToLoadEventArgs e)
		{
			Debug.Log ("[QX] HandleRewardBasedVideoFailedToLoad event received with message: "
			           + e.Message);
			_isLoadingVideo = false;

			if (OnChangedAvailableVideo != null)
				OnChangedAvailableVideo (false);
		}

		private void HandleRewardBasedVideoStarted (object sender, EventArgs e)
		{
			// Each start clears the flag so a reward from an earlier video cannot carry over.
			_isRewarded = false;
		}

		private void HandleRewardBasedVideoOpened (object sender, EventArgs e)
		{
			if (_bannerView != null)
				_bannerView.Hide ();
		}

		private void HandleRewardBasedVideoRewarded (object sender, Reward e)
		{
			Debug.Log ("[QX] Reward Event!: " + _currRewardType);
			_isRewarded = true;

			//광고 봄! 성공 
			adListener.OnShowDoneRewardVideo (_currRewardType, true);
		}

		private void HandleRewardBasedVideoClosed (object sender, EventArgs e)
		{
			Debug.Log ("[QX] VIDEO CLOSE!!: " + _currRewardType);
			// A replacement video is requested first. If no reward arrived, AdListener then gets a
			// failed result, and after half a second the banner is shown again if it is meant to
			// be visible.
			RequestRewardedVideo ();

			if (!_isRewarded)
			{
				//광고 보다 나옴 실패
				adListener.OnShowDoneRewardVideo (_currRewardType, false);
			}

			if (_bannerView != null)
				Invoke ("DelayShowBanner", 0.5f);
		}

		public void RequestRewardedVideo ()
		{
			// Returns while a load is running or a video is already loaded. Otherwise listeners
			// are told no video is available until the load handler reports true.
			if (_isLoadingVideo)
				return;

			if (_rewardBasedVideo.IsLoaded ())
				return;

			var rewardVideoId = _admobSetting.rewardVideoId[_runtimePlatform];

			var request = new AdRequest.Builder ().Build ();
			_rewardBasedVideo.LoadAd (request, rewardVideoId);

			Debug.Log ("[QX] STARTED REWARD VIDEO LOAD!!");
			_isLoadingVideo = true;

			if (OnChangedAvailableVideo != null)
				OnChangedAvailableVideo (false);
		}

		public void ShowRewardVideo (RewardType rewardType)
		{
			Debug.Log ("[QX] REWARED READY: " + _rewardBasedVideo.IsLoaded ());

			if (_rewardBasedVideo.IsLoaded ())
			{
				// The reward type must be stored before Show, since the reward and close callbacks
				// report whatever this field holds.
				_currRewardType = rewardType;
				_rewardBasedVideo.Show ();
			}
			else
			{
				RequestRewardedVideo ();
			}
		}

		#endregion

		public bool IsCanShow (RewardType rewardType)
		{
			// Needs a loaded video and a reset time strictly in the past, the same test AdListener
			// applies to its buttons.
			if (!_rewardBasedVideo.IsLoaded ())
				return false;

			switch (rewardType)
			{
				case RewardType.coinReward:
					return _adInfo.resetCoinTime - DateTime.Now < new TimeSpan ();

				case RewardType.continueReward:
					Debug.Log ("RESET TIME: " + _adInfo.resetContinueTime + ", NOW : " + DateTime.Now);
					return _adInfo.resetContinueTime - DateTime.Now < new TimeSpan ();

				default:
					throw new ArgumentOutOfRangeException (nameof (rewardType), rewardType, null);
			}
		}

		#endregion
	}
}

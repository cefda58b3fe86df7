// Stand-in for the mobile ads plugin (GoogleMobileAds.Api): every load succeeds on a later frame; showing an
// interstitial opens and closes it, showing a rewarded video opens, starts, rewards and closes it, one frame apart;
// each shown ad prints one line on standard output.
using System;
using System.Collections.Generic;
using Stubs.Services;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static string AppId { get; private set; }

        public static void Initialize(string appId) { AppId = appId; }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);
        public int Width { get; }
        public int Height { get; }

        public AdSize(int width, int height) { Width = width; Height = height; }
    }

    public enum AdPosition { Top, Bottom }

    public class BannerView
    {
        // Banners not destroyed, in creation order (for tests).
        public static readonly List<BannerView> Live = new List<BannerView>();

        public event EventHandler<EventArgs> OnAdLoaded;
        /// <summary>
        /// Neither this event nor the OnAdFailedToLoad events of the other ad types is ever raised
        /// in this stub, because every load succeeds; the Google plugin raises it when an ad
        /// request fails.
        /// </summary>
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public string AdUnitId { get; }
        public AdSize Size { get; }
        public AdPosition Position { get; private set; }
        public bool IsLoaded { get; private set; }
        public bool IsShown { get; private set; } = true;

        static BannerView() { EngineHost.OnReset += Live.Clear; }

        public BannerView(string adUnitId, AdSize size, AdPosition position)
        {
            AdUnitId = adUnitId;
            Size = size;
            Position = position;
            Live.Add(this);
        }

        public void LoadAd(AdRequest request)
        {
            LaterFrames.Run(() =>
            {
                if (!Live.Contains(this)) return;
                IsLoaded = true;
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        public void Show() { IsShown = true; }
        public void Hide() { IsShown = false; }
        public void SetPosition(AdPosition position) { Position = position; }
        public void Destroy() { Live.Remove(this); IsShown = false; }
    }

    public class InterstitialAd
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;

        bool loaded, destroyed;

        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request)
        {
            LaterFrames.Run(() =>
            {
                if (destroyed) return;
                loaded = true;
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        public bool IsLoaded() { return loaded; }

        // An ad shows once: it stops being loaded when shown.
        public void Show()
        {
            if (!loaded || destroyed) return;
            loaded = false;
            Console.WriteLine("Ad: interstitial");
            LaterFrames.Run(() => OnAdOpening?.Invoke(this, EventArgs.Empty));
            LaterFrames.Run(() => OnAdClosed?.Invoke(this, EventArgs.Empty), 2);
        }

        public void Destroy() { destroyed = true; loaded = false; }
    }

    public class RewardBasedVideoAd
    {
        static RewardBasedVideoAd instance;
        public static RewardBasedVideoAd Instance { get { return instance ?? (instance = new RewardBasedVideoAd()); } }

        static RewardBasedVideoAd() { EngineHost.OnReset += () => instance = null; }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        bool loaded;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            LaterFrames.Run(() =>
            {
                if (instance != this) return;
                loaded = true;
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        public bool IsLoaded() { return loaded; }

        // A loaded video plays once: opening, started, rewarded and closed on the next four frames.
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Console.WriteLine("Ad: rewarded video");
            LaterFrames.Run(() => OnAdOpening?.Invoke(this, EventArgs.Empty), 1);
            LaterFrames.Run(() => OnAdStarted?.Invoke(this, EventArgs.Empty), 2);
            // The reward is always type "Reward" with amount 1, whereas the Google plugin reports
            // the reward set up for the ad unit.
            LaterFrames.Run(() => OnAdRewarded?.Invoke(this, new Reward { Type = "Reward", Amount = 1 }), 3);
            LaterFrames.Run(() => OnAdClosed?.Invoke(this, EventArgs.Empty), 4);
        }
    }
}

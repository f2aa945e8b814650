// Stand-in for the Heyzap ad SDK (an ad service, not rebuilt): fetch makes an ad available on a later frame, show reports
// on later frames and uses the ad up; every ad shown is a logged line.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Heyzap
{
    public static class HeyzapAds
    {
        public const int FLAG_NO_OPTIONS = 0;

        // A fresh SDK session: nothing fetched yet.
        public static void start(string publisherId, int options)
        {
            // publisherId and options are ignored in this stub, unlike the Heyzap SDK, which
            // starts its session for that publisher.
            HZInterstitialAd.channel.Clear();
            HZIncentivizedAd.channel.Clear();
        }
    }

    class AdChannel
    {
        readonly string kind;
        readonly bool rewarded;
        readonly HashSet<string> available = new HashSet<string>();
        internal Action<string, string> listener;

        internal AdChannel(string kind, bool rewarded) { this.kind = kind; this.rewarded = rewarded; }

        internal void Clear() { available.Clear(); }

        void Report(string state, string tag)
        {
            if (listener != null) listener(state, tag);
        }

        internal void Fetch(string tag)
        {
            // Every fetch succeeds here; in the Heyzap SDK a fetch can fail and report
            // fetch_failed.
            Engine.Later(() => { available.Add(tag); Report("available", tag); });
        }

        internal bool IsAvailable(string tag) { return available.Contains(tag); }

        internal void Show(string tag)
        {
            if (!available.Remove(tag))
            {
                Engine.Later(() => Report("failed", tag));
                return;
            }
            Debug.Log("ad shown: " + kind + " " + tag);
            Engine.Later(() =>
            {
                Report("show", tag);
                if (rewarded) Report("incentivized_result_complete", tag);
                Report("hide", tag);
            });
        }
    }

    public static class HZInterstitialAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);
        internal static readonly AdChannel channel = new AdChannel("interstitial", false);

        public static void setDisplayListener(AdDisplayListener listener) { channel.listener = (s, t) => listener(s, t); }
        public static void fetch(string tag) { channel.Fetch(tag); }
        public static bool isAvailable(string tag) { return channel.IsAvailable(tag); }
        public static void show(string tag) { channel.Show(tag); }
    }

    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);
        internal static readonly AdChannel channel = new AdChannel("incentivized", true);

        public static void setDisplayListener(AdDisplayListener listener) { channel.listener = (s, t) => listener(s, t); }
        public static void fetch(string tag) { channel.Fetch(tag); }
        public static bool isAvailable(string tag) { return channel.IsAvailable(tag); }
        public static void show(string tag) { channel.Show(tag); }
    }
}

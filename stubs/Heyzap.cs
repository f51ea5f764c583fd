// Stand-in for the Heyzap ad SDK: an ad network whose fetched ad plays over the next frames, noting on
// standard output that it ran, and reports "show", for a rewarded video "incentivized_result_complete",
// then "hide" to the display listener.
using System;
using UnityEngine.SceneManagement;

namespace Heyzap {
    public static class HeyzapAds {
        internal static bool started;

        public static void Start(string publisherId, int options) { started = true; }

        /// True only when an ad on screen took the back press; ads here end by themselves.
        public static bool OnBackPressed() { return false; }

        internal static void Play(string kind, bool incentivized, Action<string, string> listener) {
            Console.WriteLine("(an " + kind + " ad ran)");
            string[] states = incentivized ? new[] { "show", "incentivized_result_complete", "hide" } : new[] { "show", "hide" };
            for (int i = 0; i < states.Length; i++) {
                var state = states[i];
                Player.Later(i + 1, () => { if (listener != null) listener(state, ""); });
            }
        }
    }

    public static class HZIncentivizedAd {
        public delegate void AdDisplayListener(string adState, string adTag);
        static bool fetched;
        static AdDisplayListener listener;

        public static void Fetch() { fetched = HeyzapAds.started; }
        public static bool IsAvailable() { return fetched && HeyzapAds.started; }
        public static void SetDisplayListener(AdDisplayListener displayListener) { listener = displayListener; }

        public static void Show() {
            if (!IsAvailable()) return;
            fetched = false;
            HeyzapAds.Play("incentivized", true, (state, tag) => listener?.Invoke(state, tag));
        }
    }

    public static class HZInterstitialAd {
        static bool fetched;

        public static void Fetch() { fetched = HeyzapAds.started; }
        public static bool IsAvailable() { return fetched && HeyzapAds.started; }

        public static void Show() {
            if (!IsAvailable()) return;
            fetched = false;
            HeyzapAds.Play("interstitial", false, null);
        }
    }
}

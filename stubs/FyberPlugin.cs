// Stand-in for the Fyber ad SDK: no ad service and no video. A request is answered at once,
// and a started ad finishes at once; a test sets hasAd and finishMessage to choose the answers.
using System;

namespace FyberPlugin
{
    public enum AdFormat { INTERSTITIAL, REWARDED_VIDEO }

    public class RequestError { public string Description; }

    public class AdResult { public AdFormat AdFormat; public string Status, Message; }

    public class Ad
    {
        public AdFormat AdFormat;
        public void Start() { FyberCallback.Play(this); }
    }

    public static class User
    {
        public static bool gdprConsent;
        public static void SetGdprConsent(bool consent) { gdprConsent = consent; }
    }

    public class Fyber
    {
        public static bool started;
        /// <summary>
        /// The app id and security token are ignored here, unlike the Fyber SDK, which starts its
        /// session for that app.
        /// </summary>
        public static Fyber With(string appId) { return new Fyber(); }
        public Fyber WithSecurityToken(string securityToken) { return this; }
        public void Start() { started = true; }
    }

    public class InterstitialRequester
    {
        public static InterstitialRequester Create() { return new InterstitialRequester(); }
        public void Request() { FyberCallback.Answer(AdFormat.INTERSTITIAL); }
    }

    public class RewardedVideoRequester
    {
        public bool notifyUserOnCompletion = true;
        public static RewardedVideoRequester Create() { return new RewardedVideoRequester(); }
        public RewardedVideoRequester NotifyUserOnCompletion(bool notify) { notifyUserOnCompletion = notify; return this; }
        public void Request() { FyberCallback.Answer(AdFormat.REWARDED_VIDEO); }
    }

    public static class FyberCallback
    {
        public static bool hasAd = true;
        public static string finishMessage = "CLOSE_FINISHED";
        public static event Action<Ad> AdAvailable, AdStarted;
        public static event Action<AdFormat> AdNotAvailable;
        public static event Action<RequestError> RequestFail;
        public static event Action<AdResult> AdFinished;

        public static void Reset()
        {
            hasAd = true; finishMessage = "CLOSE_FINISHED"; Fyber.started = false;
            AdAvailable = AdStarted = null; AdNotAvailable = null; RequestFail = null; AdFinished = null;
        }

        internal static void Answer(AdFormat format)
        {
            if (!Fyber.started) RequestFail?.Invoke(new RequestError { Description = "Fyber is not started" });
            else if (hasAd) AdAvailable?.Invoke(new Ad { AdFormat = format });
            else AdNotAvailable?.Invoke(format);
        }

        internal static void Play(Ad ad)
        {
            Console.WriteLine("Fyber stand-in plays an ad: " + ad.AdFormat + ", " + finishMessage);
            AdStarted?.Invoke(ad);
            AdFinished?.Invoke(new AdResult { AdFormat = ad.AdFormat, Status = finishMessage == "ERROR" ? "ERROR" : "OK", Message = finishMessage });
        }
    }
}

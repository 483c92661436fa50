// Stand-in for the ad plugin's AdvertisementHandler, written from its callers in src/: it keeps where
// the banner goes and whether ads are enabled, and prints what the banner does. No ad is served.
using System;

public static class AdvertisementHandler
{
    public enum AdvSize { SMART_BANNER }
    public enum AdvOrientation { PORTRAIT }
    public enum Position { TOP, BOTTOM, CENTER }
    public enum AnimationInType { FADE }
    public enum AnimationOutType { FADE }
    public enum LevelOfDebug { LOG_NONE }

    static Position vertical, horizontal;
    static bool enabled;

    public static void Instantiate(string adUnitId, AdvSize size, AdvOrientation orientation, Position vertical,
        Position horizontal, bool testing, string keywords, AnimationInType animationIn, AnimationOutType animationOut,
        LevelOfDebug levelOfDebug)
    {
        AdvertisementHandler.vertical = vertical;
        AdvertisementHandler.horizontal = horizontal;
    }

    public static void EnableAds() => enabled = true;
    public static void DisableAds() => enabled = false;

    public static void ShowAds()
    {
        if (enabled)
            Console.WriteLine("ad banner shown at " + vertical + " " + horizontal);
    }

    public static void HideAds() => Console.WriteLine("ad banner hidden");
}

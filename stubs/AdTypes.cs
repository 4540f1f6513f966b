// Stand-ins for the ad libraries' types that the fragments in src/GoogleMobileAds and src/YPlugins
// name (not those libraries): empty, so the fragments compile.
namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
    }

    public class AdFailedToLoadEventArgs : System.EventArgs
    {
    }

    public class CustomNativeEventArgs : System.EventArgs
    {
    }
}

namespace YPlugins.Common
{
    public class EventParamsAd : System.EventArgs
    {
    }
}

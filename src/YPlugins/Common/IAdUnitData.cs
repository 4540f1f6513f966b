/*
 * Declares ad configuration lookups: id arrays for each AdMob and Facebook ad kind, plus single
 * strings for other networks and the store.
 */
namespace YPlugins.Common
{
	public interface IAdUnitData
	{
		string[] GetAdmobBanner();
		string[] GetAdmobInterstitial();
		string[] GetAdmobReward();
		string[] GetAdmobNative();

		string[] GetFacebookBanner();
		string[] GetFacebookInterstitial();

		string GetUnityAdsStore();

		string GetChartboostIdApp();
		string GetChartboostSignature();

		string GetStoreIdentifier();
	}
}

/*
 * Declares ad lifecycle events, from loaded through rewarded, each carrying EventParamsAd. It
 * pairs them by name with On methods that take the network and ad unit index as ints. OnAdRewarded
 * also takes a key and a value string, and OnBannerHeight takes a height.
 */
using UnityEngine;

namespace YPlugins.Common
{
	/// <summary>
	/// Потоки сообщений рекламы
	/// </summary>
	public interface IAdUnitNotifier
	{
		event System.EventHandler<EventParamsAd> AdLoaded;
		event System.EventHandler<EventParamsAd> AdFailedToLoad;
		event System.EventHandler<EventParamsAd> AdShowing;
		event System.EventHandler<EventParamsAd> AdShowError;
		event System.EventHandler<EventParamsAd> AdClosed;
		event System.EventHandler<EventParamsAd> AdLeavingApp;
		event System.EventHandler<EventParamsAd> AdStarted;
		event System.EventHandler<EventParamsAd> AdRewarded;

		void OnAdLoaded(int _network, int _adUnitIndex);
		void OnAdFailedToLoad(int _network, int _adUnitIndex);
		void OnAdShowing(int _network, int _adUnitIndex);
		void OnAdShowError(int _network, int _adUnitIndex);
		void OnAdClosed(int _network, int _adUnitIndex);
		void OnAdLeavingApp(int _network, int _adUnitIndex);
		void OnAdStarted(int _network, int _adUnitIndex);
		void OnAdRewarded(int _network, int _adUnitIndex, string _keyAdmob, string _valueAdmob);

		void OnBannerHeight(int _height);
	}
}

/*
 * Declares ad unit kinds, ad networks and banner placement values. The placements have explicit
 * integers, so reordering them keeps their values, while the networks take theirs from declaration
 * order.
 */
namespace YPlugins.Common
{
	/// <summary>
	/// Тип рекламного баннера
	/// </summary>
	public enum AdUnitType
	{
		banner,
		interstitial,
		reward,
		native,
	}

	/// <summary>
	/// Тип сети
	/// </summary>
	public enum AdUnitNetwork
	{
		admob, // 0
		yovoads, // 1
		mobvista, // 2
		unity, // 3
		facebook, // 4
		chartboost, // 5
		vungle, // 6
	};

	public enum AdBannerGravity
	{
		Top = 49,
		Bottom = 81,
		TopLeft = 51,
		TopRight = 53,
		BottomLeft = 83,
		BottomRight = 85,
		ApplyFromSite = 99,
	}
}

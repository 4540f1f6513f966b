using GoogleMobileAds.Api;
using System;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// With one member, CustomTemplate is value 0 and the default.
    /// </summary>
    public enum NativeAdType
    {
        /// <summary>
        /// A custom native ad template.
        /// </summary>
        CustomTemplate,
    }

    /// <summary>
	/// Enum to specify the gender of the user.
	/// </summary>
	public enum Gender
    {
        /// <summary>
		/// The client does not specify gender.
		/// </summary>
		Unknown,

        /// <summary>
		/// The client specifies male gender.
		/// </summary>
		Male,

        /// <summary>
		/// The client specifies female gender.
		/// </summary>
		Female
    }
}

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Targeting values available for request gender
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// Unknown is the first value and so the default for an unset field.
        /// </summary>
        Unknown,
        Male,
        Female
    }
}

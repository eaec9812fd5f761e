namespace GoogleMobileAds.Api
{
    /// <summary>
    /// The screen position to place a banner ad.
    /// </summary>
    public enum AdPosition
    {
        /// <summary>
        /// Top and Bottom are centred horizontally; the others are corner placements.
        /// </summary>
        Top,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }
}

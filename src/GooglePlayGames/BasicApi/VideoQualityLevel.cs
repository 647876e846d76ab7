namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Video quality level.  Quality cannot be guaranteed.  Retrieving the details from the
    /// buffer and reducing the size are the prudent thing.
    /// </summary>
    public enum VideoQualityLevel
    {
        /// <summary>
        /// The quality is unknown or video capturing operations are unavailable.
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// Standard Definition (SD) video is requested.
        /// </summary>
        SD,

        /// <summary>
        /// High Definition (HD) video is requested.
        /// </summary>
        HD,

        /// <summary>
        /// Extended High Definition (XHD) video is requested.
        /// </summary>
        XHD,

        /// <summary>
        /// Full HD (1080p) video is requested.  This is the maximum quality available as of
        /// writing.
        /// </summary>
        FullHD,
    }
}

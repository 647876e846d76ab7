namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Possible video capturing modes.
    /// </summary>
    public enum VideoCaptureMode
    {
        /// <summary>
        /// The video capturing mode is not known.
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// No video capturing is currently in progress.
        /// </summary>
        File,  // no active captures right now

        /// <summary>
        /// The video is being streamed to another device-- for example when a user is playing on 
        /// Google TV.
        /// </summary>
        Stream,  // broadcasting to another device (Youtube or Google TV)
    };
}

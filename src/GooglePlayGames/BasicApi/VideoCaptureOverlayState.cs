namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// The state of the video capture overlay UI.  Users have the option to present overlays to
    /// capture (for example) a sharing option while capturing video.  This enum captures the current
    /// state of the overlay.
    /// </summary>
    public enum VideoCaptureOverlayState
    {
        /// <summary>
        /// Unknown indicates either that the video capturing overlay is not available or there was
        /// an error.
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// The capturing overlay has been requested to be shown to the user.
        /// </summary>
        Shown = 1,

        /// <summary>
        /// The capturing overlay has indicated that capture has started.
        /// </summary>
        Started,

        /// <summary>
        /// The capturing overlay has been stopped.
        /// </summary>
        Stopped,

        /// <summary>
        /// The capturing overlay has provided indicate that the overlay is completely dismissed.
        /// </summary>
        Dismissed,
    }
}

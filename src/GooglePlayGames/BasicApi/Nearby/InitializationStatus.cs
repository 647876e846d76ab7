namespace GooglePlayGames.BasicApi.Nearby
{
    /// <summary>
    /// The status of initializing the NearbyConnections.
    /// </summary>
    public enum InitializationStatus
    {
      /// <summary>
      /// Only zero means success; any other value is a failure.
      /// </summary>
      Success = 0,
      VersionUpdateRequired = 1,
      InternalError = 2
    }
}

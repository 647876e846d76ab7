namespace GooglePlayGames.BasicApi.Events
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The interface for the event api.
    /// </summary>
    public interface IEventsClient
    {
        /// <summary>
        /// Fetches all of the events.
        /// </summary>
        /// <param name="source">Where to fetch events from (local or network).</param>
        /// <param name="callback">Callback.</param>
        void FetchAllEvents(DataSource source, System.Action<ResponseStatus, List<IEvent>> callback);

        /// <summary>
        /// Fetches the event.
        /// </summary>
        /// <param name="source">Where to fetch events from (local or network).</param>
        /// <param name="eventId">Event identifier.</param>
        /// <param name="callback">Callback.</param>
        void FetchEvent(DataSource source, string eventId,
        System.Action<ResponseStatus, IEvent> callback);

        /// <summary>
        /// Increments the event by a certain number of steps.
        /// </summary>
        /// <param name="eventId">Event identifier.</param>
        /// <param name="stepsToIncrement">Steps to increment.</param>
        void IncrementEvent(string eventId, uint stepsToIncrement);
    }
}

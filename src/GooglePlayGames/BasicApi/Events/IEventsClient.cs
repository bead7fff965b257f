using System;
using System.Collections.Generic;

using GooglePlayGames.BasicApi.Events;

namespace GooglePlayGames.BasicApi.Events
{
    /// <summary>
    /// Events client.  Allows you load information about events and
    /// increment events.
    /// </summary>
    public interface IEventsClient
    {
        /// <summary>
        /// Retrieves All events available.
        /// </summary>
        /// <param name="source">Whether to load the result from cache or network.</param>
        /// <param name="callback">Callback when the events are available.</param>
        void FetchAllEvents(DataSource source,
                            Action<ResponseStatus, List<IEvent>> callback);

        /// <summary>
        /// Fetches the event by id.
        /// </summary>
        /// <param name="source">Whether to load the result from cache or network.</param>
        /// <param name="eventId">Event identifier.</param>
        /// <param name="callback">Callback when the event is available.</param>
        void FetchEvent(DataSource source,
                        string eventId,
                        Action<ResponseStatus, IEvent> callback);

        /// <summary>
        /// Increments the event with the specified id.
        /// This is a non-blocking call.
        /// </summary>
        /// <param name="eventId">Event identifier.</param>
        /// <param name="stepsToIncrement">Steps to increment.</param>
        void IncrementEvent(string eventId, uint stepsToIncrement);
    }
}

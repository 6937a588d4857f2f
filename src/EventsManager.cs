using System;
using System.Collections.Generic;

/// <summary>
/// Holds the game's events by id, each with its end date.
/// </summary>
public class EventsManager : MonoSingleton<EventsManager>
{
    private Dictionary<string, DateTime> eventEndDates = new Dictionary<string, DateTime>();

    public void StartEvent(string eventId, DateTime endDate)
    {
        eventEndDates[eventId] = endDate;
    }

    /// <summary>
    /// A held event is active; with checkEndDate, only until its end date.
    /// </summary>
    public bool CheckIsEventActive(string eventId, bool checkEndDate)
    {
        DateTime endDate;
        return eventEndDates.TryGetValue(eventId, out endDate) && (!checkEndDate || DateTime.Now < endDate);
    }
}

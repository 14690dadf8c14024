// Stand-in for Umeng's analytics service: logs the event instead of sending it.
using UnityEngine;

namespace Umeng
{
    public static class Analytics
    {
        public static void Event(string eventId)
        {
            Debug.Log("Umeng: event " + eventId);
        }
    }
}

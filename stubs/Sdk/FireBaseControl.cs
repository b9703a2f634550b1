// Stand-in for the game's analytics bridge to Firebase: writes each event and user property to the log.
using UnityEngine;

public static class FireBaseControl
{
    public static void LogEvent(string eventName) => Debug.Log("[analytics] " + eventName);
    public static void LogEventIAP(string product, string result) => Debug.Log("[analytics] iap " + product + " " + result);
    public static void SetUserProperties(string name, string value) => Debug.Log("[analytics] " + name + " = " + value);
}

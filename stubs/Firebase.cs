// Stands in for the Firebase Unity SDK (app check and Analytics). Dependencies are always
// available and nothing is sent: each Analytics call prints what it would send, e.g.
// "[Firebase] LogEvent playing map 0 : level 3".
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available, UnavailableOther = 7
    }

    public class FirebaseApp
    {
        public static DependencyStatus CheckDependencies() => DependencyStatus.Available;
        public static Task<DependencyStatus> FixDependenciesAsync() => Task.FromResult(DependencyStatus.Available);
    }
}

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static void SetAnalyticsCollectionEnabled(bool enabled) => Debug.Log("[Firebase] SetAnalyticsCollectionEnabled " + enabled);
        public static void SetUserProperty(string name, string property) => Debug.Log("[Firebase] SetUserProperty " + name + " = " + property);
        public static void SetUserId(string userId) => Debug.Log("[Firebase] SetUserId " + userId);
        public static void LogEvent(string name) => Debug.Log("[Firebase] LogEvent " + name);
    }
}

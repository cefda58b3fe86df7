// Stand-in for the Firebase SDK (Firebase, Firebase.Analytics, Firebase.RemoteConfig): dependencies are always
// available, remote config keeps its defaults and a fetch completes with no new values, analytics keeps what it is
// given. Every task is already complete and its ContinueWith runs the continuation at once on the caller's thread,
// so continuations may touch engine objects.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase
{
    public enum DependencyStatus { Available, UnavailableOther }

    public static class FirebaseApp
    {
        public static DoneTask<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            return new DoneTask<DependencyStatus>(DependencyStatus.Available);
        }
    }

    // A completed task whose continuation runs synchronously (the C# compiler picks this ContinueWith over the base's).
    public class DoneTask : Task
    {
        public DoneTask() : base(() => { }) { RunSynchronously(); }

        public new Task ContinueWith(Action<Task> continuation) { return Continue(() => continuation(this)); }

        internal static Task Continue(Action run)
        {
            try
            {
                run();
                return CompletedTask;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return FromException(e);
            }
        }
    }

    public class DoneTask<T> : Task<T>
    {
        public DoneTask(T result) : base(() => result) { RunSynchronously(); }

        public new Task ContinueWith(Action<Task<T>> continuation) { return DoneTask.Continue(() => continuation(this)); }
    }
}

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public const string EventTutorialBegin = "tutorial_begin";
        public const string EventTutorialComplete = "tutorial_complete";

        // What the game logged, in order (for tests); cleared on EngineHost.OnReset.
        public static readonly List<(string Name, string Parameter, object Value)> Events = new List<(string, string, object)>();
        public static readonly Dictionary<string, string> UserProperties = new Dictionary<string, string>();
        public static bool CollectionEnabled { get; private set; } = true;

        static FirebaseAnalytics()
        {
            EngineHost.OnReset += () => { Events.Clear(); UserProperties.Clear(); CollectionEnabled = true; };
        }

        public static void SetAnalyticsCollectionEnabled(bool enabled) { CollectionEnabled = enabled; }

        public static void LogEvent(string name) { Log(name, null, null); }

        public static void LogEvent(string name, string parameterName, int parameterValue) { Log(name, parameterName, parameterValue); }

        public static void SetUserProperty(string name, string property)
        {
            if (CollectionEnabled) UserProperties[name] = property;
        }

        static void Log(string name, string parameter, object value)
        {
            if (CollectionEnabled) Events.Add((name, parameter, value));
        }
    }
}

namespace Firebase.RemoteConfig
{
    public enum LastFetchStatus { Success, Failure, Pending }
    public enum FetchFailureReason { Invalid, Throttled, Error }

    public class ConfigInfo
    {
        public DateTime FetchTime { get; internal set; }
        public LastFetchStatus LastFetchStatus { get; internal set; } = LastFetchStatus.Pending;
        public FetchFailureReason LastFetchFailureReason { get; internal set; }
        public DateTime ThrottledEndTime { get; internal set; }
    }

    public struct ConfigValue
    {
        readonly string text;

        internal ConfigValue(string text) { this.text = text; }

        public long LongValue
        {
            get
            {
                if (text == null) return 0;
                return long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var l) ? l
                    : (long)double.Parse(text, CultureInfo.InvariantCulture);
            }
        }
    }

    public static class FirebaseRemoteConfig
    {
        static readonly Dictionary<string, string> defaults = new Dictionary<string, string>();

        public static ConfigInfo Info { get; private set; } = new ConfigInfo();

        static FirebaseRemoteConfig()
        {
            EngineHost.OnReset += () => { defaults.Clear(); Info = new ConfigInfo(); };
        }

        public static void SetDefaults(IDictionary<string, object> values)
        {
            defaults.Clear();
            foreach (var pair in values)
                defaults[pair.Key] = Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
        }

        // The server has nothing beyond the defaults: the fetch succeeds at once and brings no values.
        public static DoneTask FetchAsync(TimeSpan cacheExpiration)
        {
            Info.FetchTime = DateTime.Now;
            Info.LastFetchStatus = LastFetchStatus.Success;
            return new DoneTask();
        }

        public static bool ActivateFetched() { return false; }

        public static ConfigValue GetValue(string key)
        {
            return new ConfigValue(defaults.TryGetValue(key, out var text) ? text : null);
        }
    }
}

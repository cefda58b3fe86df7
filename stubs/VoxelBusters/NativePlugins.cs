// Stand-in for the native plugins add-on (VoxelBusters.NativePlugins, VoxelBusters.Utility): game services sign in,
// keep reported scores and show a leaderboard (one line on standard output) that closes on a later frame;
// notifications are kept until cancelled, across restarts as on a device; rate-my-app counts the requests and
// prints its prompt; the settings hold two leaderboard ids.
using System;
using System.Collections.Generic;
using Stubs.Services;
using UnityEngine;

namespace VoxelBusters.Utility
{
    public static class StringExtensions
    {
        public static string GetPrintableString(this string s) { return s ?? "null"; }
    }
}

namespace VoxelBusters.NativePlugins
{
    public enum eLeaderboardTimeScope { TODAY, WEEK, ALL_TIME }
    public enum eNotificationRepeatInterval { NONE, DAY, WEEK }

    [Flags]
    public enum NotificationType { None = 0, Badge = 1, Sound = 2, Alert = 4 }

    public static class NPBinding
    {
        static GameServices gameServices;
        static NotificationService notificationService;
        static Utility utility;

        static NPBinding() { EngineHost.OnReset += () => { gameServices = null; utility = null; }; }

        public static GameServices GameServices { get { return gameServices ?? (gameServices = new GameServices()); } }
        public static NotificationService NotificationService { get { return notificationService ?? (notificationService = new NotificationService()); } }
        public static Utility Utility { get { return utility ?? (utility = new Utility()); } }
    }

    public class Score
    {
        public string LeaderboardGlobalID { get; set; }
        public long Value { get; set; }
        public DateTime Date { get; set; }
    }

    public class LocalUser
    {
        public bool IsAuthenticated { get; private set; }

        /// <summary>
        /// Sign-in here always succeeds with no error and is reported on a later frame; on a device
        /// the platform's game service signs the user in and can fail.
        /// </summary>
        public void Authenticate(Action<bool, string> onCompletion)
        {
            IsAuthenticated = true;
            LaterFrames.Run(() => onCompletion?.Invoke(true, null));
        }

        public void SignOut(Action<bool, string> onCompletion)
        {
            IsAuthenticated = false;
            LaterFrames.Run(() => onCompletion?.Invoke(true, null));
        }

        public override string ToString() { return "LocalUser (authenticated: " + IsAuthenticated + ")"; }
    }

    public class GameServices
    {
        public LocalUser LocalUser { get; } = new LocalUser();
        public readonly List<Score> ReportedScores = new List<Score>();
        public readonly List<string> ShownLeaderboards = new List<string>();

        /// <summary>
        /// Always true here; on a device the result depends on whether the platform's game service
        /// is present.
        /// </summary>
        public bool IsAvailable() { return true; }

        public void ReportScoreWithGlobalID(string globalID, long score, Action<bool, string> onCompletion)
        {
            var error = string.IsNullOrEmpty(globalID) ? "No leaderboard with this global id." : null;
            if (error == null)
                ReportedScores.Add(new Score { LeaderboardGlobalID = globalID, Value = score, Date = DateTime.Now });
            LaterFrames.Run(() => onCompletion?.Invoke(error == null, error));
        }

        // A null id shows every leaderboard. The view closes by itself on the next frame.
        public void ShowLeaderboardUIWithGlobalID(string globalID, eLeaderboardTimeScope timeScope, Action<string> onClosed)
        {
            ShownLeaderboards.Add(globalID);
            Console.WriteLine("Leaderboard: " + (globalID ?? "all"));
            LaterFrames.Run(() => onClosed?.Invoke(null));
        }
    }

    public class CrossPlatformNotification
    {
        public class iOSSpecificProperties
        {
            public bool HasAction { get; set; }
            public string AlertAction { get; set; }
            public int BadgeCount { get; set; }
        }

        public class AndroidSpecificProperties
        {
            public string ContentTitle { get; set; }
            public string TickerText { get; set; }
            public string LargeIcon { get; set; }
            public int BadgeCount { get; set; }
        }

        public string AlertBody { get; set; }
        public DateTime FireDate { get; set; }
        public eNotificationRepeatInterval RepeatInterval { get; set; }
        public iOSSpecificProperties iOSProperties { get; set; }
        public AndroidSpecificProperties AndroidProperties { get; set; }
    }

    public class NotificationService
    {
        public NotificationType RegisteredTypes { get; private set; }
        public readonly List<CrossPlatformNotification> ScheduledNotifications = new List<CrossPlatformNotification>();
        int lastId;

        public void RegisterNotificationTypes(NotificationType types) { RegisteredTypes = types; }

        public string ScheduleLocalNotification(CrossPlatformNotification notification)
        {
            ScheduledNotifications.Add(notification);
            return (++lastId).ToString();
        }

        public void CancelAllLocalNotification() { ScheduledNotifications.Clear(); }

        // Removes delivered notifications from the tray; nothing is ever delivered here.
        public void ClearNotifications() { }
    }

    public class RateMyApp
    {
        public int ReviewRequests { get; private set; }

        // Shows the prompt from the settings' texts as one line on standard output.
        public void AskForReviewNow()
        {
            ReviewRequests++;
            var settings = NPSettings.Utility.RateMyApp;
            Console.WriteLine($"Review: {settings.Title} | {settings.Message} | {settings.RateItButtonText} | {settings.DontAskButtonText}");
        }
    }

    public class Utility
    {
        public RateMyApp RateMyApp { get; } = new RateMyApp();
        public int ApplicationIconBadgeNumber { get; private set; }

        public void SetApplicationIconBadgeNumber(int number) { ApplicationIconBadgeNumber = number; }
    }

    public class LeaderboardMetadata
    {
        public string GlobalID { get; set; }
    }

    public class GameServicesSettings
    {
        public LeaderboardMetadata[] LeaderboardMetadataCollection { get; set; } =
        {
            new LeaderboardMetadata { GlobalID = "best_score" },
            new LeaderboardMetadata { GlobalID = "best_combo" }
        };
    }

    public class RateMyAppSettings
    {
        public bool IsEnabled { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
        public string RateItButtonText { get; set; }
        public string DontAskButtonText { get; set; }
    }

    public class UtilitySettings
    {
        public RateMyAppSettings RateMyApp { get; } = new RateMyAppSettings();
    }

    public static class NPSettings
    {
        static GameServicesSettings gameServices;
        static UtilitySettings utility;

        static NPSettings() { EngineHost.OnReset += () => { gameServices = null; utility = null; }; }

        public static GameServicesSettings GameServicesSettings { get { return gameServices ?? (gameServices = new GameServicesSettings()); } }
        public static UtilitySettings Utility { get { return utility ?? (utility = new UtilitySettings()); } }
    }
}

/*
 * Schedules re-engagement local notifications while the app is in the background and removes them
 * when it returns, using the VoxelBusters native plugin and I2 localized texts.
 * InitNotificationManager must run first: it loads CommonSetting, configures the rate-my-app
 * prompt, registers alert, sound and badge types and sets isInit. Every public method and
 * lifecycle callback checks isInit before touching the plugin. Pausing schedules one notification
 * per configured day interval, resuming cancels them and clears the badge, and quitting cancels
 * and then reschedules.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;
using I2.Loc;

namespace FENLEVIA.BoomThrow.Native
{
    using FENLEVIA.Util;
    using NotificationType = VoxelBusters.NativePlugins.NotificationType;


    public class NotificationManager : Singleton<NotificationManager>
    {
        private CommonSetting commonSetting;
        /// <summary>
        /// Set only at the end of InitNotificationManager; until then every call returns without
        /// effect.
        /// </summary>
        private bool isInit = false;

        public void InitNotificationManager()
        {
            commonSetting = SdbInstance<CommonSetting>.Get();

            PreInitRateApp();

            NPBinding.NotificationService.RegisterNotificationTypes(NotificationType.Alert | NotificationType.Sound | NotificationType.Badge);

            // isInit must be set before CancelAll, because CancelAll returns early otherwise; the
            // call clears notifications left over from an earlier session.
            isInit = true;

            CancelAll();
        }

        /// <summary>
        /// Builds a one-off notification whose FireDate is local now plus _fireAfterSec, with a
        /// localized title and body and a badge count of 1 on both platforms.
        /// </summary>
        private CrossPlatformNotification CreateNotification(long _fireAfterSec,
            eNotificationRepeatInterval _repeatInterval)
        {
            // Set iOS specific properties.
            var _iOSProperties = new CrossPlatformNotification.iOSSpecificProperties()
            {
                HasAction = true,
                AlertAction = "Play!",
                BadgeCount = 1
            };

            // Set Android platform specific properties.
            var _androidProperties = new CrossPlatformNotification.AndroidSpecificProperties()
            {
                ContentTitle = I2.Loc.ScriptLocalization.appName,
                TickerText = I2.Loc.ScriptLocalization.appName,
                LargeIcon = "AppIcon.png",
                BadgeCount = 1,
            };

            // Let's build it.
            var _notification = new CrossPlatformNotification()
            {
                AlertBody = I2.Loc.ScriptLocalization.push1,
                FireDate = System.DateTime.Now.AddSeconds(_fireAfterSec),
                RepeatInterval = _repeatInterval,
                iOSProperties = _iOSProperties,
                AndroidProperties = _androidProperties
            };

            return _notification;
        }

        public void SetLocalNotifications()
        {
            if (!isInit)
            {
                return;
            }

            if (commonSetting == null)
            {
                return;
            }

            var _diffNextDay = this.commonSetting.localPushDayIntervals;
            for (int i = 0; i < _diffNextDay.Length; i++)
            {
                long _days = _diffNextDay[i];
                // Computed with long values, so 3 days becomes 3 * 60 * 60 * 24 = 259200 seconds.
                long _seconds = _days * 60 * 60 * 24;
                var _notification = CreateNotification(_seconds, eNotificationRepeatInterval.NONE);
                NPBinding.NotificationService.ScheduleLocalNotification(_notification);
            }
        }

        private void OnApplicationPause(bool pause)
        {
            if (!isInit)
            {
                return;
            }

            // A true value means the app is leaving the foreground, so pushes are queued; on
            // return they are cancelled so none fire while the player is in the game.
            if (pause)
            {
                SetLocalNotifications();
            }
            else
            {
                CancelAll();
            }
        }

        private void OnApplicationQuit()
        {
            if (!isInit)
            {
                return;
            }

            // Cancelling first keeps notifications from doubling up when a quit follows a pause
            // that already scheduled them.
            CancelAll();
            SetLocalNotifications();            
        }

        public void CancelAll()
        {
            if(!isInit)
            {
                return;
            }

            // Resets the badge raised by the notifications' BadgeCount of 1, then removes both
            // delivered and pending notifications.
            NPBinding.Utility.SetApplicationIconBadgeNumber(0);
            NPBinding.NotificationService.ClearNotifications();
            NPBinding.NotificationService.CancelAllLocalNotification();
        }

        /// <summary>
        /// Edits the plugin's shared RateMyApp settings in place, so the review dialog uses a
        /// localized title, message and button texts.
        /// </summary>
        private void PreInitRateApp()
        {
            // get the settings
            RateMyAppSettings settings = NPSettings.Utility.RateMyApp;

            // modify settings
            settings.IsEnabled = true;
            settings.Title = I2.Loc.ScriptLocalization.reviewTitle;
            settings.Message = I2.Loc.ScriptLocalization.reviewDesc;
            settings.RateItButtonText = I2.Loc.ScriptLocalization.reviewRate;
            settings.DontAskButtonText = I2.Loc.ScriptLocalization.reviewClose;
        }

        public void TestRateApp()
        {
            if(!isInit)
            {
                return;
            }

            NPBinding.Utility.RateMyApp.AskForReviewNow();
        }
    }
}

/*
 * Checks the game's use of platform services, namely leaderboards, local notifications, remote
 * config, ads, analytics and cross-promotion, by running the game and reading the stubbed
 * services' state. Most tests begin with "back", "back" to close the two promotions the title
 * opens with. Tests that restart on game.DataPath check what pause and quit leave behind for the
 * next launch.
 */
using System;
using System.IO;
using System.Linq;
using FENLEVIA;
using FENLEVIA.BoomThrow.Data;
using FENLEVIA.BoomThrow.Native;
using Firebase.Analytics;
using Firebase.RemoteConfig;
using I2.Loc;
using VoxelBusters.NativePlugins;
using Xunit;

namespace Tests
{
    public class ServiceTests
    {
        [Fact]
        public void RankingButtonsShowTheLeaderboards()
        {
            var game = new Game();

            // The two backs close the title's promotions before Ranking is clicked; opening the
            // leaderboard also signs the local user in.
            Assert.Contains("Leaderboard: all", game.Run("back", "back", "click Ranking", "wait 1"));
            Assert.True(NPBinding.GameServices.LocalUser.IsAuthenticated);

            game.StartGame();
            game.ThrowAtWall();
            // Ranking works from the result screen too, after a wall hit ends the game.
            Assert.Contains("Leaderboard: all", game.Run("wait 3", "click Ranking", "wait 1"));
        }

        [Fact]
        public void PauseSchedulesTheRemindersAndResumeCancelsThem()
        {
            var game = new Game();
            var service = NPBinding.NotificationService;
            Assert.Empty(service.ScheduledNotifications);

            // Pause schedules one reminder per entry of localPushDayIntervals, each with the app
            // name as title and push1 as body.
            game.Run("pause");
            var days = SdbInstance<CommonSetting>.Get().localPushDayIntervals;
            Assert.Equal(days.Length, service.ScheduledNotifications.Count);
            for (var i = 0; i < days.Length; i++)
            {
                var notification = service.ScheduledNotifications[i];
                Assert.Equal(ScriptLocalization.appName, notification.AndroidProperties.ContentTitle);
                Assert.Equal(ScriptLocalization.push1, notification.AlertBody);
                // Each reminder fires days[i] days ahead; the 0.01-day margin below allows for
                // time passed since scheduling.
                Assert.InRange((notification.FireDate - DateTime.Now).TotalDays, days[i] - 0.01, days[i]);
            }

            game.Run("resume");
            Assert.Empty(service.ScheduledNotifications);

            // Resume cancels every reminder and quit schedules them again, and the next launch
            // clears them at start.
            game.Run("quit");
            Assert.Equal(days.Length, service.ScheduledNotifications.Count);

            new Game(game.DataPath);
            Assert.Empty(NPBinding.NotificationService.ScheduledNotifications);
        }

        [Fact]
        public void RemoteConfigDefaultsComeFromTheSettingsAndReachTheAdListener()
        {
            new Game();
            var setting = SdbInstance<CommonSetting>.Get();

            // The remote config defaults are the CommonSetting values, and both ad listener counts
            // must equal 10.
            Assert.Equal(setting.interInterval, FirebaseRemoteConfig.GetValue(RemoteConfig.interGameInterval).LongValue);
            Assert.Equal(setting.adReward, FirebaseRemoteConfig.GetValue(RemoteConfig.coinReward).LongValue);
            Assert.Equal(10, AdManager.Instance.adListener.coinRewardCount);
            Assert.Equal(10, AdManager.Instance.adListener.continueRewardCount);
        }

        [Fact]
        public void AnalyticsFollowTheTutorialAndTheRuns()
        {
            var game = new Game();
            game.StartGame(tutorialPlayed: false);
            // The tutorial tap scores 1, then a wall hit ends the run.
            game.Run("wait 1", "tap", "wait 1");
            game.ThrowAtWall();
            game.Run("wait 3");

            var events = FirebaseAnalytics.Events.Select(e => e.Name).ToList();
            Assert.Contains(FirebaseAnalytics.EventTutorialBegin, events);
            Assert.Contains(FirebaseAnalytics.EventTutorialComplete, events);
            Assert.Contains("PlayCount_1", events);
            // The run is logged as a "Game" event with a Score of 1, which falls in the "0 - 9"
            // bracket.
            Assert.Contains(FirebaseAnalytics.Events, e => e.Name == "Game" && e.Parameter == "Score" && (int)e.Value == 1);
            Assert.Equal("0 - 9", FirebaseAnalytics.UserProperties["UserScore"]);
        }

        [Fact]
        public void TitleShowsThePromotionsAndBackClosesThemOneAtATime()
        {
            var game = new Game();
            var screen = game.Run("screen");
            // The title opens both promotions; back closes the video first and leaves the inter.
            Assert.Contains("PromoVideo playing crossVideo.mp4", screen);
            Assert.Contains("PromoInter", screen);

            screen = game.Run("back", "screen");
            Assert.DoesNotContain("PromoVideo", screen);
            Assert.Contains("PromoInter", screen);

            // Clicking the inter's app opens its store link; the next back closes the inter and
            // clears CurInterModel, and only a back with nothing open quits.
            Assert.Contains("OpenURL: https://play.example.com/store/apps/PuzzlePop", game.Run("click PromoApp"));
            screen = game.Run("back", "screen");
            Assert.DoesNotContain("Promo", screen);
            Assert.False(game.Player.Quitted);
            Assert.Null(NewCrossPromotion.Pattern.Singleton<NewCrossPromotion.NewCrossPromotionManager>.Instance.CurInterModel);

            game.Run("back");
            Assert.True(game.Player.Quitted);
        }

        [Fact]
        public void ResultPlaysTheBannerVideo()
        {
            var game = new Game();
            game.StartGame();
            game.ThrowAtWall();

            // The result screen plays the banner video.
            Assert.Contains("BannerVideo playing bannerVideo.mp4", game.Run("wait 3", "screen"));
        }

        [Fact]
        public void PauseInAGameSavesTheDayAndTheHolesTowardTheBonus()
        {
            var game = new Game();
            game.StartGame();
            game.ThrowAt(game.Holes()[0]);
            // Pausing mid-game saves the holes cleared toward the coin bonus and today's check
            // date, which a restart reads back.
            game.Run("pause");

            new Game(game.DataPath);
            Assert.Equal(1, GameDataManager.Instance.userInfo.coinBonusClearHoles);
            Assert.Equal(DateTime.Now.Date, GameDataManager.Instance.userInfo.lastCheckTime.Date);
        }
    }
}

/*
 * Checks the rules that decide what follows a game over: whether a tied best score is saved and
 * reported, which game overs offer a continue and when a daily limit locks it, interstitials once
 * ads are removed, the reset time of the daily coin cap, which result banners show and where the
 * bottom buttons sit, and how the two coin banners take turns. Each test builds a fresh Game,
 * which points saved data at a new folder and resets static values. Some tests then set singleton
 * values before StartGame so the run sees them. Most checks read the printed screen text, and
 * values the screen doesn't print are read from private fields by reflection.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using FENLEVIA;
using FENLEVIA.BoomThrow.Data;
using FENLEVIA.BoomThrow.Native;
using FENLEVIA.BoomThrow.UI;
using Firebase.Analytics;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class AfterGameRuleTests
    {
        [Fact]
        public void TyingTheBestScoreNeitherSavesNorReportsIt()
        {
            var game = new Game();
            // The best score is set only in memory, so the reload below shows whether the game
            // wrote anything.
            GameDataManager.Instance.userInfo.bestScore = 1;
            game.StartGame();

            // Closing one hole scores 1, which ties the preset best.
            Assert.Contains("Best: Best: 1", game.Lose(1));
            // A tie sets no UserScore analytics user property.
            Assert.DoesNotContain("UserScore", FirebaseAnalytics.UserProperties.Keys);
            // Reloading from the same folder stands for a restart; a best of 0 there means neither
            // the preset 1 nor the tying score was saved.
            new Game(game.DataPath);
            Assert.Equal(0, GameDataManager.Instance.userInfo.bestScore);
        }

        [Fact]
        public void ContinueIsOfferedEveryIntervalFromTheSecondGame()
        {
            var game = new Game();
            game.StartGame();
            var offered = new List<bool>();
            for (var i = 0; i < 4; i++)
            {
                var screen = game.Lose();
                offered.Add(screen.Contains("ContinuePopup"));
                // Close declines a continue popup where one is shown, which leaves the result
                // screen with its Retry button.
                game.Run("click Close", "wait 3", "click Retry", "wait 3");
            }

            // The offers fall on the second and fourth game overs, and not on the first or third.
            Assert.Equal(new[] { false, true, false, true }, offered);
        }

        [Fact]
        public void ContinueLocksAfterTheDailyCount()
        {
            var game = new Game();
            // Allowing one continue a day means the first continue that is used reaches the cap.
            AdManager.Instance.adListener.continueRewardCount = 1;
            game.StartGame();
            game.Lose();
            game.Run("click Retry", "wait 3");
            game.Lose();
            // The second game over offers a continue, and watching the ad uses the one allowed.
            game.Run("click WatchAd", "wait 1");
            // This ends the continued game.
            game.Lose();

            // Reaching the cap sets a continue reset time later than now.
            Assert.True(GameDataManager.Instance.adInfo.resetContinueTime > DateTime.Now);
            game.Run("click Retry", "wait 3");
            game.Lose();
            game.Run("click Retry", "wait 3");
            // While that reset time lies ahead, a later game over gets no continue popup.
            Assert.DoesNotContain("ContinuePopup", game.Lose());
        }

        [Fact]
        public void RemovedAdsShowNoInterstitial()
        {
            var game = new Game();
            // This is set before the game starts, so every round below runs with ads removed.
            GameDataManager.Instance.userInfo.isRemovedAd = true;
            game.StartGame();
            for (var i = 0; i < 3; i++)
            {
                game.Lose();
                // Three rounds reach the third Retry press, which is where AfterGameTests expects
                // an interstitial when ads are not removed.
                Assert.DoesNotContain("Ad: interstitial", game.Run("click Close", "wait 3", "click Retry", "wait 3"));
            }
        }

        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        public void TheDailyCoinCapResetsAtTheNextResetHour(int hoursAhead)
        {
            new Game();
            var listener = AdManager.Instance.adListener;
            var now = DateTime.Now;
            listener.coinRewardCount = 1;
            // hoursAhead 0 puts the reset hour at the current hour and 1 puts it at the next hour,
            // with 23 wrapping to 0.
            listener.coinRewardResetHour = (now.Hour + hoursAhead) % 24;

            // With a cap of one, a single coin reward reaches the cap at once.
            listener.OnShowDoneRewardVideo(RewardType.coinReward, true);

            // A reset hour later than the current hour falls today, otherwise tomorrow. At 14:20,
            // hoursAhead 0 gives tomorrow 14:00 and hoursAhead 1 gives today 15:00. At 23:20,
            // hoursAhead 1 gives hour 0, so tomorrow 00:00.
            var day = listener.coinRewardResetHour > now.Hour ? now.Date : now.Date.AddDays(1);
            Assert.Equal(day.AddHours(listener.coinRewardResetHour), GameDataManager.Instance.adInfo.resetCoinTime);
            // Once the reset time is set, the count of coin rewards taken starts again from 0.
            Assert.Equal(0, GameDataManager.Instance.adInfo.currCoinRewardCount);
        }

        [Fact]
        public void BannersShowForTheirConditionsAndWithoutAnyTheButtonsSitHigher()
        {
            var game = new Game();
            var userInfo = GameDataManager.Instance.userInfo;
            // This gives exactly enough coins for the dice price.
            userInfo.coin = SdbInstance<CommonSetting>.Get().dicePrice;
            // A reset time an hour ahead marks today's coin rewards as used up. With the coins
            // above, the first result is expected to show the new bomb banner and no free coin
            // banner.
            GameDataManager.Instance.adInfo.resetCoinTime = DateTime.Now.AddHours(1);
            game.StartGame();

            var screen = game.Lose();
            Assert.Contains("NewBombBanner (button)", screen);
            Assert.DoesNotContain("FreeCoinBanner", screen);

            // With these eight bomb ids, the new bomb banner is expected to stay hidden.
            userInfo.boomIdList = new List<int> { 0, 1, 2, 3, 4, 5, 6, 7 };
            game.Run("click Retry", "wait 3");
            game.Lose();
            // This is the second game over, which offers a continue, so Close declines it before
            // the screen is read.
            screen = game.Run("click Close", "wait 3", "screen");
            Assert.DoesNotContain("NewBombBanner", screen);
            // With no banner shown, the bottom buttons sit at y 30, compared with -500 in
            // AfterGameTests when a banner shows.
            var buttons = (Transform)typeof(ResultSection).GetField("_bottomButtonsTrs", BindingFlags.Instance | BindingFlags.NonPublic)
                .GetValue(UnityEngine.Object.FindObjectOfType<ResultSection>());
            Assert.Equal(30f, buttons.localPosition.y);
        }

        /// <summary>
        /// Forces the app coin banner's show condition to true, so the test decides which banners
        /// can show.
        /// </summary>
        private class ShowableAppBanner : MpFreeCoinResultBanner
        {
            public override bool IsCanShow() => true;
        }

        [Fact]
        public void BothCoinBannersTakeTurns()
        {
            new Game();
            var area = UnityEngine.Object.FindObjectOfType<ResultBannerArea>();
            var flags = BindingFlags.Instance | BindingFlags.NonPublic;
            var banners = (ResultBannerDictionary)typeof(ResultBannerArea).GetField("_resultbannerDic", flags).GetValue(area);
            // The added component sits on the existing banner's object and replaces that banner's
            // entry in the area's dictionary.
            var appBanner = banners[ResultBannerType.MpFreeCoin].gameObject.AddComponent<ShowableAppBanner>();
            appBanner.PreInit();
            banners[ResultBannerType.MpFreeCoin] = appBanner;
            // The list is read once by reference, so the checks below rely on each
            // InitResultBannerArea call refilling this same list.
            var shown = (List<ResultBannerType>)typeof(ResultBannerArea).GetField("_currShowBannerTypes", flags).GetValue(area);

            area.InitResultBannerArea();
            Assert.Equal(new[] { ResultBannerType.MpFreeCoin }, shown);
            // The second setup shows only the ad coin banner, so the two banners alternate rather
            // than showing together.
            area.InitResultBannerArea();
            Assert.Equal(new[] { ResultBannerType.AdFreeCoin }, shown);
        }
    }
}

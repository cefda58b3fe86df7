/*
 * Plays whole games through the Game helper and checks what a game over leads to. It covers the
 * result screen with what it saves and reports, Retry and Home with an interstitial on the third
 * press, the continue popup paid for by a rewarded video and three ways to decline it, the store's
 * free coins up to the daily cap, and the result's free coin banner. Most assertions match the
 * printed screen text, and fields the screen doesn't show are read by reflection. A new Game on
 * the same data folder stands for a restart that loads what was saved.
 */
using System;
using System.Linq;
using FENLEVIA;
using FENLEVIA.BoomThrow.Data;
using FENLEVIA.BoomThrow.Ingame;
using FENLEVIA.BoomThrow.Native;
using FENLEVIA.BoomThrow.UI;
using Firebase.Analytics;
using UnityEngine;
using VoxelBusters.NativePlugins;
using Xunit;

namespace Tests
{
    public class AfterGameTests
    {
        [Fact]
        public void ResultShowsTheRunAndSavesIt()
        {
            var game = new Game();
            // This puts the review count one short of the threshold, so this game over is expected
            // to bring the review prompt, which the rate-my-app stub prints.
            GameDataManager.Instance.userInfo.reviewCount = SdbInstance<CommonSetting>.Get().showReviewCount - 1;
            game.StartGame();

            // Three holes give a score of 3, a combo of 2 and 3 coins, as the checks below expect.
            var screen = game.Lose(3);

            Assert.Contains("  Result", screen);
            Assert.Contains("Score: 3", screen);
            Assert.Contains("Best: Best: 3", screen);
            Assert.Contains("Combo: Combo: 2", screen);
            Assert.Contains("CoinsWon: 3", screen);
            Assert.Contains("CoinCount: 3", screen);
            Assert.Contains("FreeCoinBanner (button)", screen);
            Assert.DoesNotContain("NewBombBanner", screen);
            Assert.Contains("Review: ", screen);
            // With the free coin banner showing, the bottom buttons sit at y -500;
            // AfterGameRuleTests expects 30 when no banner shows.
            var buttons = (Transform)typeof(ResultSection).GetField("_bottomButtonsTrs", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .GetValue(UnityEngine.Object.FindObjectOfType<ResultSection>());
            Assert.Equal(-500f, buttons.localPosition.y);
            var scores = NPBinding.GameServices.ReportedScores;
            // The first leaderboard id gets the score and the second gets the combo.
            Assert.Contains(scores, s => s.LeaderboardGlobalID == NPSettings.GameServicesSettings.LeaderboardMetadataCollection[0].GlobalID && s.Value == 3);
            Assert.Contains(scores, s => s.LeaderboardGlobalID == NPSettings.GameServicesSettings.LeaderboardMetadataCollection[1].GlobalID && s.Value == 2);

            // A new Game on the same folder stands for a restart and loads what this game saved,
            // including a play count of 1.
            new Game(game.DataPath);
            var saved = GameDataManager.Instance.userInfo;
            Assert.Equal(3, saved.bestScore);
            Assert.Equal(2, saved.bestCombo);
            Assert.Equal(3, saved.coin);
            Assert.Equal(1, saved.playCount);
        }

        [Fact]
        public void RetryStartsAgainHomeGoesToTitleAndEveryThirdPressShowsAnInterstitial()
        {
            var game = new Game();
            game.StartGame();
            game.Lose();

            // Retry is the first press: it starts a fresh stage 1 at score 0 and shows no
            // interstitial.
            var retry = game.Run("click Retry", "wait 3", "screen");
            Assert.Contains("Stage: STAGE 1", retry);
            Assert.Contains("Score: 0", retry);
            Assert.DoesNotContain("Ad: interstitial", retry);

            game.Lose();
            // The second game over offers a continue, so Close declines it first; Home is then the
            // second press and still shows no ad.
            Assert.DoesNotContain("Ad: interstitial", game.Run("click Close", "wait 3", "click Home", "wait 2"));
            Assert.Contains("  Start (button)", game.Run("screen"));

            game.Run("click Start", "wait 3");
            game.Lose();
            // Home here is the third press, and it shows the interstitial.
            Assert.Contains("Ad: interstitial", game.Run("click Home", "wait 2"));
            // After being shown, the private interstitial is expected to be loaded again, ready
            // for the next showing.
            var next = (GoogleMobileAds.Api.InterstitialAd)typeof(AdManager).GetField("_interstitial", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .GetValue(AdManager.Instance);
            Assert.True(next.IsLoaded());
        }

        [Fact]
        public void SecondGameOverOffersAContinueByRewardedVideo()
        {
            var game = new Game();
            game.StartGame();
            game.Lose();
            game.Run("click Retry", "wait 3");
            // A hole is closed first, giving a score that the continue must keep.
            game.ThrowAt(game.Holes()[0]);

            var screen = game.Lose();
            Assert.Contains("ContinuePopup", screen);
            // The popup runs a timer; letting it run out declines the continue, as the next test
            // checks.
            Assert.Contains("Timer fill", screen);

            screen = game.Run("click WatchAd", "wait 1", "screen");
            Assert.Contains("Ad: rewarded video", screen);
            Assert.DoesNotContain("ContinuePopup", screen);
            Assert.Contains("Score: 1", screen);
            // The continued game goes on with one life and play running.
            Assert.Equal(1, IngameController.Instance._motor.LifeCount);
            Assert.True(IngameController.Instance.isPlayingGame);
        }

        [Theory]
        [InlineData("wait 6")]
        [InlineData("click Close")]
        [InlineData("back")]
        public void DecliningTheContinueEndsInTheResult(string decline)
        {
            var game = new Game();
            game.StartGame();
            game.Lose();
            game.Run("click Retry", "wait 3");
            game.Lose();

            // Letting 6 seconds pass, clicking Close and the back command are each expected to
            // close the popup and lead on to the result.
            var screen = game.Run(decline, "wait 3", "screen");

            Assert.DoesNotContain("ContinuePopup", screen);
            Assert.Contains("  Result", screen);
        }

        [Fact]
        public void StoreFreeCoinsPayTheRewardUntilTheDailyCap()
        {
            var game = new Game();
            var reward = SdbInstance<CommonSetting>.Get().adReward;
            var screen = game.Run("click Store", "wait 2", "screen");
            Assert.Contains("FreeCoinText: Free " + reward + " Coins", screen);

            // Each click plays a rewarded video and pays the reward from the settings.
            screen = game.Run("click FreeCoins", "wait 1", "screen");
            Assert.Contains("Ad: rewarded video", screen);
            Assert.Contains("CoinCount: " + reward, screen);
            Assert.Equal(reward, GameDataManager.Instance.userInfo.coin);

            var cap = AdManager.Instance.adListener.coinRewardCount;
            // The first click above counts as one, so the loop makes up the rest of the cap.
            for (var i = 1; i < cap; i++)
            {
                game.Run("click FreeCoins", "wait 1");
            }

            screen = game.Run("screen");
            Assert.Contains("FreeCoins (disabled)", screen);
            // At the cap, the button is disabled and its text becomes an hh:mm:ss countdown. The
            // coins then total the cap times the reward, so a cap of 3 and a reward of 50 give
            // 150.
            Assert.Matches(@"FreeCoinText: \d\d:\d\d:\d\d", screen);
            Assert.Equal(cap * reward, GameDataManager.Instance.userInfo.coin);

            // Moving the reset time into the past re-enables the button within 0.1 seconds while
            // the store stays open, so the store checks the time again as time passes.
            GameDataManager.Instance.adInfo.resetCoinTime = DateTime.Now.AddSeconds(-1);
            Assert.Contains("FreeCoins (button)", game.Run("wait 0.1", "screen"));
        }

        [Fact]
        public void ResultFreeCoinBannerPaysAndGoesToTitle()
        {
            // On the first game over no continue is offered, and the free coin banner pays one
            // reward and returns to the title.
            var game = new Game();
            game.StartGame();
            game.Lose();

            var screen = game.Run("click FreeCoinBanner", "wait 2", "screen");

            Assert.Contains("  Start (button)", screen);
            Assert.Equal(SdbInstance<CommonSetting>.Get().adReward, GameDataManager.Instance.userInfo.coin);
        }
    }
}

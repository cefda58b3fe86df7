/*
 * Checks what a first launch shows and that saved progress survives a restart, with the per-day ad
 * counts reset once the saved day has passed.
 */
using FENLEVIA;
using FENLEVIA.BoomThrow.Data;
using System;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstStartShowsTitleWithNoRecords()
        {
            var screen = new Game().Run("screen");

            Assert.Contains("Title", screen);
            Assert.Contains("BestScore: 0", screen);
            Assert.Contains("BestCombo: 0", screen);
            Assert.True(screen.Contains("CoinCount: 0"), screen);
            Assert.Contains("Music: Main", screen);
            // The AdMob app id is taken from the Android entry of the settings.
            Assert.Equal(SdbInstance<AdMobSetting>.Get().appId[UnityEngine.RuntimePlatform.Android], GoogleMobileAds.Api.MobileAds.AppId);
        }

        [Fact]
        public void SavedProgressIsReadBackAndYesterdaysAdCountsReset()
        {
            var game = new Game();
            var data = GameDataManager.Instance;
            // A new user starts with the default bomb list from CommonSetting.
            Assert.Equal(SdbInstance<CommonSetting>.Get().defaultInfo.boomIdList, data.userInfo.boomIdList);
            data.userInfo.coin = 42;
            data.userInfo.boomIdList.Add(3);
            // Saving yesterday's date together with an ad count of 2 makes the next launch a new
            // day.
            data.userInfo.lastCheckTime = DateTime.Now.AddDays(-1);
            data.userInfo.SaveData("coin", "boomIdList", "lastCheckTime");
            data.adInfo.currCoinRewardCount = 2;
            data.adInfo.SaveData("currCoinRewardCount");

            new Game(game.DataPath);
            data = GameDataManager.Instance;

            Assert.Equal(42, data.userInfo.coin);
            Assert.Contains(3, data.userInfo.boomIdList);
            // The restart resets the ad count and moves the check date to today; a second restart
            // on the same day keeps the count at 0.
            Assert.Equal(0, data.adInfo.currCoinRewardCount);
            Assert.Equal(DateTime.Now.Date, data.userInfo.lastCheckTime.Date);

            new Game(game.DataPath);
            Assert.Equal(0, GameDataManager.Instance.adInfo.currCoinRewardCount);
        }
    }
}

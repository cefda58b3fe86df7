/*
 * Checks the bomb store, the dice, the coin store, purchases and the settings popup by driving the
 * title menus and reading the screen text and the saved user data. Restarts on game.DataPath check
 * what a purchase or a choice persisted.
 */
using System.Collections.Generic;
using System.Linq;
using FENLEVIA;
using FENLEVIA.BoomThrow.Data;
using FENLEVIA.BoomThrow.Sound;
using FENLEVIA.BoomThrow.UI;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Tests
{
    public class StoreTests
    {
        /// <summary>
        /// Reads the current GameDataManager on each use, so after a restart it refers to the
        /// reloaded data.
        /// </summary>
        private static UserInfo User => GameDataManager.Instance.userInfo;

        /// <summary>
        /// Reads one of the SoundManager's private audio sources by field name.
        /// </summary>
        private static AudioSource Source(string field) => (AudioSource)typeof(SoundManager)
            .GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(SoundManager.Instance);

        [Fact]
        public void BombStoreListsTheBombsAndSetsTheOneInUse()
        {
            var game = new Game();
            // With ids 0 and 3 owned, button n shows skin boom_(n-1): Bomb 0 is the dice slot,
            // Bomb 1 (id 0) is in use, Bomb 2 (id 1) is locked and Bomb 4 is id 3.
            User.boomIdList = new List<int> { 0, 3 };
            var screen = game.Run("back", "back", "click BombStore", "wait 2", "screen");

            Assert.Contains("Bomb 0 (button)\n      Skin [dice]", screen);
            Assert.Contains("Bomb 1 (button)\n      InUse [circle]\n      Skin [boom_0]", screen);
            Assert.Contains("Bomb 2 (disabled)\n      Skin [lock]", screen);
            Assert.Contains("Bomb 4 (button)\n      Skin [boom_3]", screen);
            Assert.Contains("DicePrice: " + SdbInstance<CommonSetting>.Get().dicePrice, screen);

            // Choosing Bomb 4 marks it in use, and the next game throws boom_3.
            Assert.Contains("Bomb 4 (button)\n      InUse [circle]", game.Run("click Bomb 4", "wait 1", "screen"));
            Assert.Contains("  Start (button)", game.Run("back", "wait 2", "screen"));
            game.Run("click Start", "wait 3");
            Assert.Contains(game.World(), t => t.Name == "Bomb" && t.Sprite == "boom_3");

            new Game(game.DataPath);
            // The choice survives a restart, and choosing the dice slot sets the used id to -1.
            Assert.Equal(3, User.boomUsingId);
            game.Run("back", "back", "click BombStore", "wait 2", "click Bomb 0", "wait 1");
            Assert.Equal(-1, User.boomUsingId);
        }

        [Fact]
        public void DiceBuysANewBombWithCoins()
        {
            var game = new Game();
            var price = SdbInstance<CommonSetting>.Get().dicePrice;
            // Without enough coins the dice buys nothing and only id 0 stays owned.
            game.Run("back", "back", "click BombStore", "wait 2", "click RandomBomb", "wait 2");
            Assert.Equal(new[] { 0 }, User.boomIdList);

            // Five coins above the price leave 5 after the roll, add one bomb and play the
            // GetNewBoomDice effect.
            User.coin = price + 5;
            var screen = game.Run("click RandomBomb", "wait 0.5", "screen");
            Assert.Contains("BoomGet", screen);
            Assert.Contains("CoinCount: 5", screen);
            Assert.Equal(2, User.boomIdList.Count);
            Assert.Equal("GetNewBoomDice", Source("effSource").lastOneShot.name);

            var bomb = User.boomIdList[1];
            screen = game.Run("wait 1", "screen");
            // A second later the popup shows the new bomb's skin and its name from skinNames.
            Assert.Contains("BoomGetPopup\n    NewBomb [boom_" + bomb + "]\n    BombName: " + SdbInstance<CommonSetting>.Get().skinNames[bomb], screen);

            screen = game.Run("click Close", "wait 1", "screen");
            Assert.DoesNotContain("BoomGetPopup", screen);
            // After closing, the new bomb's button is its id plus one.
            Assert.Contains("Bomb " + (bomb + 1) + " (button)", screen);

            new Game(game.DataPath);
            Assert.Equal(5, User.coin);
            Assert.Contains(bomb, User.boomIdList);
        }

        [Fact]
        public void UsingTheNewBombGoesToTitleAndTheResultBannerOpensTheDice()
        {
            var game = new Game();
            // Exactly the dice price lets the result banner's dice roll succeed.
            User.coin = SdbInstance<CommonSetting>.Get().dicePrice;
            game.StartGame();
            game.ThrowAtWall();

            game.Run("wait 3", "click NewBombBanner", "wait 3");
            var bomb = User.boomIdList.Last();
            Assert.Contains("BombName: " + SdbInstance<CommonSetting>.Get().skinNames[bomb], game.Run("screen"));

            // Use returns to the title and makes the new bomb the one in use.
            Assert.Contains("  Start (button)", game.Run("click Use", "wait 2", "screen"));
            Assert.Equal(bomb, User.boomUsingId);
        }

        [Fact]
        public void CoinStoreSellsPacksThatTheUnpaidStoreNeverCredits()
        {
            var game = new Game();
            var screen = game.Run("back", "back", "click Coins", "wait 2", "screen");

            // The list starts with Remove Ads at $2.99 and has coin packs from $0.99 to $9.99,
            // with no Restore button.
            Assert.Contains("Cell (button)\n    Icon [no_ads]\n    Name: Remove Ads\n    Price: $2.99", screen);
            var coins = SdbInstance<CommonSetting>.Get().coins;
            Assert.Contains("Name: " + coins[0] + " Coins\n    Price: $0.99", screen);
            Assert.Contains("Name: " + coins[3] + " Coins\n    Price: $9.99", screen);
            Assert.DoesNotContain("Restore", screen);

            // Without TestPaid the purchase shows a loading popup that closes after a second and
            // credits nothing.
            Assert.Contains("LoadingPopup", game.Run("click Cell 2", "screen"));
            screen = game.Run("wait 1", "screen");
            Assert.DoesNotContain("LoadingPopup", screen);
            Assert.Contains("CoinCount: 0", screen);
            Assert.Equal(0, User.coin);

            Assert.Contains("  Start (button)", game.Run("back", "wait 2", "screen"));
        }

        [Fact]
        public void PaidPacksCreditCoinsAndRemoveAds()
        {
            var game = new Game();
            // Makes the stubbed store complete purchases as paid.
            StandardPurchasingModule.TestPaid = true;
            var coins = SdbInstance<CommonSetting>.Get().coins;
            game.Run("back", "back", "click Store", "wait 2");

            // Cell 3 credits coins[1].
            Assert.Contains("CoinCount: " + coins[1], game.Run("click Cell 3", "wait 1", "screen"));
            Assert.Equal(coins[1], User.coin);

            // Buying Remove Ads drops its row, sets isRemovedAd, hides every live banner and moves
            // the top remaining row to y = 0.
            var screen = game.Run("click Cell 1", "wait 1", "screen");
            Assert.DoesNotContain("Remove Ads", screen);
            Assert.True(User.isRemovedAd);
            Assert.All(GoogleMobileAds.Api.BannerView.Live, banner => Assert.False(banner.IsShown));
            var rows = Object.FindObjectsOfType<StoreCell>().Select(c => c.GetComponent<RectTransform>().anchoredPosition.y).OrderByDescending(y => y);
            Assert.Equal(0f, rows.First());

            new Game(game.DataPath);
            Assert.True(User.isRemovedAd);
            Assert.Equal(coins[1], User.coin);
        }

        [Fact]
        public void SettingsSwitchMusicAndEffectsAcrossRestarts()
        {
            var game = new Game();
            var screen = game.Run("back", "back", "click Settings", "wait 1", "screen");
            // Music and effects start on, and the version comes from Application.version.
            Assert.Contains("Music (on)", screen);
            Assert.Contains("Effects (on)", screen);
            Assert.Contains("Version: Ver." + Application.version, screen);

            // With both off, the main music stops and closing the popup plays no effect sound.
            screen = game.Run("click Music", "click Effects", "wait 1", "screen");
            Assert.DoesNotContain("Music: Main", screen);
            var effects = Source("effSource");
            var played = effects.recentOneShots.Count;
            game.Run("click Close", "wait 1");
            Assert.Equal(played, effects.recentOneShots.Count);
            Assert.DoesNotContain("SettingPopup", game.Run("screen"));

            var next = new Game(game.DataPath);
            screen = next.Run("back", "back", "click Settings", "wait 1", "screen");
            // Both stay off after a restart; turning music on resumes the main track.
            Assert.Contains("Music (off)", screen);
            Assert.Contains("Effects (off)", screen);
            Assert.Contains("Music: Main", next.Run("click Music", "wait 1", "screen"));
            Assert.DoesNotContain("SettingPopup", next.Run("back", "wait 1", "screen"));
        }

        [Fact]
        public void BackGoesToThePopupThenTheSceneAndDoesNothingInAGame()
        {
            var game = new Game();
            game.Run("back", "back", "click Settings", "wait 1");
            // Back closes the settings popup, returns to the title and does not quit.
            Assert.Contains("  Start (button)", game.Run("back", "wait 1", "screen"));
            Assert.False(game.Player.Quitted);

            game.StartGame();
            // In a game, back changes nothing.
            var screen = game.Run("back", "wait 1", "screen");
            Assert.Contains("Stage: STAGE 1", screen);
            game.ThrowAtWall();
            // From the result, back returns to the title, and a back there quits.
            Assert.Contains("  Start (button)", game.Run("wait 3", "back", "wait 2", "screen"));
            game.Run("back");
            Assert.True(game.Player.Quitted);
        }
    }
}

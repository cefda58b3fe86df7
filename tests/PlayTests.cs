/*
 * Plays whole games through Game's text commands and helpers, asserting on the rendered screen
 * text and the controllers' state. Commands such as "wait", "tap", "click" and "screen" run in
 * order, and ThrowAt, Holes and World act on or read the live scene. Building a second Game on
 * game.DataPath restarts over the same saved data, which checks what a run persisted.
 */
using System.Linq;
using System.Reflection;
using FENLEVIA.BoomThrow.Skin;
using FENLEVIA;
using FENLEVIA.BoomThrow.Data;
using FENLEVIA.BoomThrow.Ingame;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class PlayTests
    {
        [Fact]
        public void FirstGameRunsTheTutorial()
        {
            var game = new Game();
            // Passing false makes this start take the tutorial path.
            game.StartGame(tutorialPlayed: false);

            var screen = game.Run("screen");
            Assert.Contains("Stage: STAGE 1", screen);
            Assert.Contains("Score: 0", screen);
            Assert.Contains("Tutorial", screen);
            var holes = game.Holes();
            // The tutorial stage has two holes, one on each side of x = 0.
            Assert.Equal(2, holes.Count);
            Assert.Contains(holes, h => h.X < 0);
            Assert.Contains(holes, h => h.X > 0);
            var stick = game.World().First(t => t.Name == "StickSprite").Rotation;
            // The stick starts turned between 290 and 300 degrees.
            Assert.InRange(stick, 290f, 300f);

            // The tap throws; after it the score is 1, the tutorial is gone, the right-hand hole
            // is closed and the stick has moved.
            screen = game.Run("wait 1", "tap", "wait 1", "screen");
            Assert.Contains("Score: 1", screen);
            Assert.DoesNotContain("Tutorial", screen);
            Assert.DoesNotContain(game.Holes(), h => h.X > 0);
            Assert.NotEqual(stick, game.World().First(t => t.Name == "StickSprite").Rotation);

            // A new game on the same data must not run the tutorial again.
            var next = new Game(game.DataPath);
            next.Run("click Start", "wait 3");
            Assert.DoesNotContain("Tutorial", next.Run("screen"));
        }

        [Fact]
        public void ClosingEveryHoleMovesToTheNextStage()
        {
            var game = new Game();
            game.StartGame();
            var holes = game.Holes();
            Assert.Equal(SdbInstance<GameSetting>.Get().difficultySettings[0].holeIds.Length, holes.Count);

            game.ThrowAt(holes[0]);
            Assert.Contains("Score: 1", game.Run("screen"));
            // One hole left after one throw means stage 1 has two holes.
            Assert.Single(game.Holes());

            game.ThrowAt(game.Holes()[0]);
            // Waiting lets the stage change finish before the screen is read.
            game.Run("wait 1");
            var screen = game.Run("screen");
            Assert.Contains("Score: 2", screen);
            Assert.Contains("Stage: STAGE 2", screen);
            Assert.Equal(SdbInstance<GameSetting>.Get().difficultySettings[1].holeIds.Length, game.Holes().Count);

            // Closes every stage 2 hole, always taking the first one still open.
            for (var i = SdbInstance<GameSetting>.Get().difficultySettings[1].holeIds.Length; i > 0; i--)
            {
                game.ThrowAt(game.Holes()[0]);
            }

            game.Run("wait 1");
            Assert.Contains("Stage: STAGE 3", game.Run("screen"));
            var setting = SdbInstance<GameSetting>.Get();
            var speed = setting.speedSettings[setting.difficultySettings[2].speedId].speed;
            // Stage 3's motor power must lie in the range, x to y, of the speed setting that
            // difficultySettings[2].speedId picks.
            Assert.InRange(IngameController.Instance._motor.GetComponent<MotorRotator>().CurrRotatePower, speed.x, speed.y);
            // The skin index must have advanced to 1 exactly when skinChangeRoomInterval is 2, and
            // stay 0 otherwise.
            Assert.Equal(setting.skinChangeRoomInterval == 2 ? 1 : 0,
                typeof(SkinManager).GetField("_currSkinIdx", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(SkinManager.Instance));
        }

        [Fact]
        public void HolesClosedInOrderMakeCombosThatPayCoins()
        {
            var game = new Game();
            game.StartGame();
            game.ThrowAt(game.Holes()[0]);
            game.ThrowAt(game.Holes()[0]);
            game.Run("wait 1");
            // Two holes closed in a row give combo 1.
            Assert.Contains("ComboText: Combo 1", game.Run("screen"));

            var next = ComboController.Instance.CheckNextWall;
            // CheckNextWall is the hole the combo expects next, matched by position within 0.01;
            // when it is null, the first hole is taken.
            var nextHole = next == null ? game.Holes()[0] : game.Holes().First(h => Mathf.Abs(h.X - next.transform.position.x) < 0.01f && Mathf.Abs(h.Y - next.transform.position.y) < 0.01f);
            game.ThrowAt(nextHole);
            var screen = game.Run("screen");
            Assert.Contains("ComboText: Combo 2", screen);
            Assert.Contains("Text: +2", screen);
            // Combo 2 pays 2 coins, shown as "+2".
            Assert.Equal(2, GameDataManager.Instance.userInfo.coin);

            // Any hole away from the expected position breaks the combo, so combo 3 never shows.
            var wrong = game.Holes().First(h => Mathf.Abs(h.X - ComboController.Instance.CheckNextWall.transform.position.x) > 0.01f
                                                 || Mathf.Abs(h.Y - ComboController.Instance.CheckNextWall.transform.position.y) > 0.01f);
            game.ThrowAt(wrong);
            Assert.DoesNotContain("Combo 3", game.Run("screen"));
        }

        [Fact]
        public void CoinBonusSitsOnAHoleAndPaysWhenItCloses()
        {
            var game = new Game();
            game.StartGame();
            game.ThrowAt(game.Holes()[0]);
            game.Run("wait 4");
            game.ThrowAt(game.Holes()[0]);
            game.Run("wait 2");
            // The waits let exactly one coin appear on a hole.
            var coin = game.World().Single(t => t.Name == "Coin");
            var coinsBefore = GameDataManager.Instance.userInfo.coin;

            // Closing the hole under the coin pays one coin on top of the current balance.
            game.ThrowAt(game.Holes().First(h => Mathf.Abs(h.X - coin.X) < 0.01f && Mathf.Abs(h.Y - coin.Y) < 0.01f));

            Assert.Contains("Text: +1", game.Run("screen"));
            Assert.Equal(coinsBefore + 1, GameDataManager.Instance.userInfo.coin);
            game.Run("wait 1");
            Assert.DoesNotContain(game.World(), t => t.Name == "Coin");
        }

        [Fact]
        public void HittingAWallEndsTheFirstGameInTheResult()
        {
            var game = new Game();
            game.StartGame();
            // One wall hit leaves no lives, and after three seconds the result screen with Retry
            // shows.
            game.ThrowAtWall();

            Assert.Equal(0, IngameController.Instance._motor.LifeCount);
            var screen = game.Run("wait 3", "screen");
            Assert.Contains("Result", screen);
            Assert.Contains("Retry (button)", screen);
        }
    }
}

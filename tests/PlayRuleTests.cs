/*
 * Checks the rules play rests on by reaching into the started game's singleton controllers through
 * reflection, calling their private methods and reading or setting their private fields. Each test
 * first constructs a Game, then reads the controller Instance properties and the settings from
 * SdbInstance. The two helpers below do the reflection for most tests; the combo test sets its
 * field directly.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using FENLEVIA;
using FENLEVIA.BoomThrow.Data;
using FENLEVIA.BoomThrow.Ingame;
using UnityEngine;
using Xunit;

namespace Tests
{
    // The rules play rests on, called on the started game's own controllers.
    public class PlayRuleTests
    {
        /// <summary>
        /// Finds a non-public instance method by name and invokes it; if no such method exists,
        /// GetMethod returns null and the call throws.
        /// </summary>
        private static object Call(object target, string method, params object[] args) =>
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);

        /// <summary>
        /// Reads a non-public instance field and casts it to T; a boxed value type unboxes only
        /// when T is its exact type.
        /// </summary>
        private static T Field<T>(object target, string field) =>
            (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);

        [Fact]
        public void HolesFitTheirSideApartAndUnpadded()
        {
            new Game();
            var walls = WallStageController.Instance;
            var setting = SdbInstance<GameSetting>.Get();
            var totalSize = Field<Vector2>(walls, "_totalSize");
            // Fifty fixed seeds check many random layouts and make any failing layout repeatable.
            for (var seed = 0; seed < 50; seed++)
            {
                Random.InitState(seed);
                // Clears the previous seed's placement so holes from earlier layouts are not
                // counted again.
                Call(walls, "ResetHoleInfoDic", true);
                Call(walls, "SetHolesInfo", setting.difficultySettings.Last().holeIds);

                var placed = Field<Dictionary<Direction, List<HoleData>>>(walls, "_holeInfoDictionary");
                // Every hole id of the last difficulty setting must be placed exactly once, summed
                // over all sides.
                Assert.Equal(setting.difficultySettings.Last().holeIds.Length, placed.Values.Sum(list => list.Count));
                foreach (var (direction, holes) in placed)
                {
                    // Up and Down sides span the x extent and Left and Right the y extent, centred
                    // on zero: a totalSize.x of 10 allows positions from -5 to 5.
                    var half = (direction == Direction.Up || direction == Direction.Down ? totalSize.x : totalSize.y) / 2f;
                    foreach (var hole in holes)
                    {
                        Assert.InRange(hole.minMaxPos.x, -half, half);
                        Assert.InRange(hole.minMaxPos.y, -half, half);
                        // The width must equal max minus min to three decimals, so holes carry no
                        // padding.
                        Assert.Equal(hole.width, hole.minMaxPos.y - hole.minMaxPos.x, 3);
                    }

                    for (var i = 1; i < holes.Count; i++)
                    {
                        // Holes on a side are listed from high to low, each earlier min at least
                        // minHoleInterval above the next max; the 0.001 absorbs float error.
                        Assert.True(holes[i - 1].minMaxPos.x - holes[i].minMaxPos.y >= setting.minHoleInterval - 0.001f);
                    }
                }
            }
        }

        [Fact]
        public void StagesPastTheLastSettingUseTheLast()
        {
            new Game();
            var last = SdbInstance<GameSetting>.Get().difficultySettings.Length - 1;

            // Stages up to the last index are returned unchanged, and later stages fall back to
            // the last: last + 5 gives last.
            Assert.Equal(last - 1, Call(WallStageController.Instance, "GetSuitableStage", last - 1));
            Assert.Equal(last, Call(WallStageController.Instance, "GetSuitableStage", last));
            Assert.Equal(last, Call(WallStageController.Instance, "GetSuitableStage", last + 5));
        }

        [Fact]
        public void TheTotalsApplyEachTimeTheSettingsRepeatAndThenStay()
        {
            new Game();
            var totals = SdbInstance<GameSetting>.Get().totalStageDifficultyInfos;
            // Resets the global values so the totals start from this test's calls.
            GlobalGameValue.ResetValues();

            // Calls once more than there are totals. With totals of speed +1, scale 0.8 and speed
            // +2, four calls must leave a speed add of 3 and a scale of 0.8, so the extra call
            // adds nothing.
            for (var i = 0; i <= totals.Length; i++)
            {
                Call(IngameController.Instance, "SetTotalMapDifficulty");
            }

            Assert.Equal(totals.Where(t => t.difficulyType == TotalStageDifficulyType.MotorSpeedAdd).Sum(t => t.value), GlobalGameValue.addMotorSpeedValue);
            Assert.Equal(totals.Last(t => t.difficulyType == TotalStageDifficulyType.TargetScale).value, GlobalGameValue.targetScale);
        }

        [Theory]
        [InlineData(4, 5)]
        [InlineData(12, 10)]
        [InlineData(3, 0)]
        [InlineData(10, 0)]
        public void CombosPayTheirListedOrRepeatingReward(int combo, int coins)
        {
            new Game();
            var controller = ComboController.Instance;
            controller.InitComboController();
            // Stores one more than the combo named in the case; combos 4 and 12 pay 5 and 10
            // coins, while 3 and 10 pay none.
            typeof(ComboController).GetField("_comboCount", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(controller, combo + 1);

            Call(controller, "ProcessComboReward", 0f);

            // A fresh game starts with no coins, so the balance is the reward alone.
            Assert.Equal(coins, GameDataManager.Instance.userInfo.coin);
        }

        [Fact]
        public void HolesClearedCountTowardTheCoinBonusAcrossGames()
        {
            new Game();
            var bonus = BonusController.Instance;
            bonus.OnInitGame();
            // No bonus is due in the first game.
            Assert.Null(bonus.CheckBonus(1));

            // Releasing with 3 and starting again stores a count of 1, after which one bonus is
            // due and the next check returns none.
            bonus.ReleaseBonusController(3);
            bonus.OnInitGame();

            Assert.Equal(1, GameDataManager.Instance.userInfo.coinBonusClearHoles);
            Assert.NotNull(bonus.CheckBonus(1));
            Assert.Null(bonus.CheckBonus(1));
        }
    }
}

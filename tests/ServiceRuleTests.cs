using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using FENLEVIA.BoomThrow.Native;
using Firebase.Analytics;
using NewCrossPromotion;
using Xunit;

namespace Tests
{
    public class ServiceRuleTests
    {
        private static NewCrossPromotionManager Promotion => NewCrossPromotion.Pattern.Singleton<NewCrossPromotionManager>.Instance;

        [Fact]
        public void PromoteListSectionsSkipTheAppItself()
        {
            new Game();
            var apps = (Dictionary<CrossPromoType, List<string>>)typeof(NewCrossPromotionManager)
                .GetField("_crossAppDic", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Promotion);

            Assert.Equal(new[] { "PuzzlePop" }, apps[CrossPromoType.inter]);
            Assert.Equal(new[] { "RocketRun" }, apps[CrossPromoType.video]);
            Assert.Empty(apps[CrossPromoType.banner]);
        }

        [Fact]
        public void AFailedDownloadLeavesItsModelIncompleteAndTheGameRunsOn()
        {
            var root = Path.Combine(AppContext.BaseDirectory, "cross-promotion");
            var copy = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            foreach (var file in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
            {
                var target = Path.Combine(copy, Path.GetRelativePath(root, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                if (!file.Contains("inter") || !file.EndsWith("app_link.txt"))
                {
                    File.Copy(file, target);
                }
            }

            try
            {
                Environment.SetEnvironmentVariable("STUB_WWW_ROOT", copy);
                var screen = new Game().Run("screen");

                Assert.False(Promotion.CurInterModel.IsDownDone());
                Assert.True(Promotion.CurVideoModel.IsDownDone());
                Assert.DoesNotContain("PromoInter", screen);
                Assert.Contains("Start (button)", screen);
            }
            finally
            {
                Environment.SetEnvironmentVariable("STUB_WWW_ROOT", root);
            }
        }

        [Theory]
        [InlineData(37, "30 - 39")]
        [InlineData(120, "120+")]
        public void BestScoreIsReportedInBracketsOfTen(int score, string bracket)
        {
            new Game();

            FirebaseManager.Instance.AnalyticsBestScore(score);

            Assert.Equal(bracket, FirebaseAnalytics.UserProperties["UserScore"]);
        }

        [Fact]
        public void OnlyTheListedCountsAreLogged()
        {
            new Game();
            FirebaseManager.Instance.AnalyticsPlayDoneCount(10);
            FirebaseManager.Instance.AnalyticsPlayDoneCount(11);
            FirebaseManager.Instance.AnalyticsCharacterCount(15);
            FirebaseManager.Instance.AnalyticsCharacterCount(16);

            var names = FirebaseAnalytics.Events.ConvertAll(e => e.Name);
            Assert.Equal(new[] { "PlayCount_10", "CharacterCount_15" }, names.FindAll(n => n.Contains("Count_")));
        }
    }
}

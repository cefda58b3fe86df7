/*
 * Checks the cross-promotion list parsing and download handling and the analytics reports through
 * stubbed services. The STUB_WWW_ROOT environment variable points the stubbed web requests at a
 * local folder of files laid out by host and path. A test that needs different files copies that
 * folder, edits the copy and points the variable at it, then sets the variable back to Root in
 * finally.
 */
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

        /// <summary>
        /// The unchanged storage beside the test binaries, and the value STUB_WWW_ROOT is reset to.
        /// </summary>
        private static readonly string Root = Path.Combine(AppContext.BaseDirectory, "cross-promotion");

        // A copy of the storage's files, which a test may change and then serve.
        private static string CopyStorage()
        {
            // A new GUID folder per call keeps one test's edits out of another's copy.
            var copy = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            foreach (var file in Directory.GetFiles(Root, "*", SearchOption.AllDirectories))
            {
                // Keeps each file's relative path so the URL-shaped paths still resolve inside the
                // copy.
                var target = Path.Combine(copy, Path.GetRelativePath(Root, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }

            return copy;
        }

        [Fact]
        public void PromoteListSectionsSkipTheAppItselfAndLinesOfNoKnownSection()
        {
            var copy = CopyStorage();
            // "Stray" comes before any section and is dropped; "-video" lists two apps; under
            // "-inter" the app's own name "Game" is skipped; "-banner_big" is no known section, so
            // BigApp lands nowhere and both banner lists stay empty.
            File.WriteAllText(Path.Combine(copy, "s3.amazonaws.com/new-example-crosspromotion-us/app_list/Game/promote_list.txt"),
                "Stray\r\n-video\r\nRocketRun\r\nRocket-Run\r\n-inter\r\nGame\r\nPuzzlePop\r\n-banner_big\r\nBigApp\r\n");
            try
            {
                Environment.SetEnvironmentVariable("STUB_WWW_ROOT", copy);
                new Game();
                var apps = (Dictionary<CrossPromoType, List<string>>)typeof(NewCrossPromotionManager)
                    .GetField("_crossAppDic", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Promotion);

                Assert.Equal(new[] { "PuzzlePop" }, apps[CrossPromoType.inter]);
                Assert.Equal(new[] { "RocketRun", "Rocket-Run" }, apps[CrossPromoType.video]);
                Assert.Empty(apps[CrossPromoType.banner]);
                Assert.Empty(apps[CrossPromoType.banner_icon]);
            }
            finally
            {
                // Resetting in finally keeps later tests on the unchanged storage even when an
                // assertion fails.
                Environment.SetEnvironmentVariable("STUB_WWW_ROOT", Root);
            }
        }

        [Fact]
        public void AFailedDownloadLeavesItsModelIncompleteAndTheGameRunsOn()
        {
            var copy = CopyStorage();
            // Deleting one inter file leaves the inter model incomplete, while the video model
            // still finishes and the title still shows Start.
            File.Delete(Path.Combine(copy, "s3.amazonaws.com/new-example-crosspromotion-us/res/inter/PuzzlePop/app_link.txt"));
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
                Environment.SetEnvironmentVariable("STUB_WWW_ROOT", Root);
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
            // Only counts 10 and 15 are logged; 11 and 16 produce no event, so the "Count_" filter
            // finds just two names.
            Assert.Equal(new[] { "PlayCount_10", "CharacterCount_15" }, names.FindAll(n => n.Contains("Count_")));
        }
    }
}

/*
 * Runs the end-of-game result screen. ShowSection reads the run's score, best combo and collected
 * coins from the in-game singletons. It turns score into extra coins, updates and saves the stored
 * records, reports them to analytics and leaderboards, and then lays out the panel and starts the
 * banner video before the base show. The score count, coin effect, banner and review prompt are
 * exposed as separate public steps of the result sequence. The retry and home buttons share one
 * interstitial counter in GlobalValue before they change scene, and they read _commonSetting, so
 * PreInit must run first.
 */
using System.Collections;
using FENLEVIA.BoomThrow.Base;
using FENLEVIA.BoomThrow.Data;
using FENLEVIA.BoomThrow.Ingame;
using FENLEVIA.BoomThrow.Native;
using FENLEVIA.BoomThrow.Sound;
using FENLEVIA.Util;
using UnityEngine;

namespace FENLEVIA.BoomThrow.UI
{
    public class ResultSection : AnimationSection
    {
        [SerializeField] private ResultScoreArea _resultScoreArea;
        [SerializeField] private ResultBannerArea _resultBannerArea;
        [SerializeField] private Transform _bottomButtonsTrs;
        [SerializeField] private NewCrossPromotion.BannerVideo bannerVideo;

        /// <summary>
        /// Height returned by the banner area for this showing; zero or less means there is no
        /// banner, which both raises the bottom buttons and makes OnStartResultBanner skip showing
        /// it.
        /// </summary>
        private float _currTotalBannerHeight;

        private CommonSetting _commonSetting;

        private Coroutine _videoRoutine;

        public override void PreInit()
        {
            base.PreInit();
            _resultBannerArea.PreInit();
            _commonSetting = SdbInstance<CommonSetting>.Get();
            // The video stays hidden and paused until ShowSection starts its coroutine.
            bannerVideo.HideAndPauseVideo();
        }

        public override IEnumerator ShowSection()
        {
            GlobalValue.isGoResult = false;
            
            Singleton<SoundManager>.Instance.PauseBGM();
            Singleton<CommonTopbar>.Instance.ShowGoodType(false, GoodsType.Coin);
            
            _currTotalBannerHeight = 0;
            _currTotalBannerHeight = _resultBannerArea.InitResultBannerArea();

            var userInfo = Singleton<GameDataManager>.Instance.userInfo;
            var score = Singleton<IngameController>.Instance.Score;
            var currCombo = Singleton<ComboController>.Instance.CurrBestCombo;
            var getCoins = Singleton<IngameController>.Instance.currGetCoins;

            // Integer division drops the remainder: a score of 10 adds 3 coins, a score of 2 adds
            // none.
            var addCoinByScore = score / 3;
            userInfo.coin += addCoinByScore;
            userInfo.SaveData("coin");
            // getCoins is a local copy, so this only changes the total shown on the panel, which
            // then includes both the picked-up coins and the score bonus; the wallet was already
            // credited above.
            getCoins += addCoinByScore;
            
            // Strictly greater, so tying the record neither saves it nor sends the best-score
            // event.
            if (score > userInfo.bestScore)
            {
                Singleton<FirebaseManager>.Instance.AnalyticsBestScore(score);

                userInfo.bestScore = score;
                userInfo.SaveData("bestScore");
            }

            if (currCombo > userInfo.bestCombo)
            {
                userInfo.bestCombo = currCombo;
                userInfo.SaveData("bestCombo");
            }

            userInfo.playCount++;
            userInfo.SaveData("playCount");


            Singleton<FirebaseManager>.Instance.AnalyticsPlayDoneCount(userInfo.playCount);
            Singleton<FirebaseManager>.Instance.AnalyticsAllScore(score);
            
            Singleton<GameServiceManager>.Instance.ReportScore(RankingBoardType.bestCombo, currCombo);
            Singleton<GameServiceManager>.Instance.ReportScore(RankingBoardType.bestScore, score);

            // bestScore is passed after the update above, so on a new record the shown best equals
            // this run's score.
            _resultScoreArea.InitResultScoreArea(score, userInfo.bestScore, getCoins, currCombo);

            // Without a banner the buttons sit at y 30; with one they drop to y -500 to leave room
            // for it.
            if (_currTotalBannerHeight <= 0)
            {
                _bottomButtonsTrs.localPosition = new Vector2(0f, 30f);
            }
            else
            {
                _bottomButtonsTrs.localPosition = new Vector2(0f, -500f);
            }

            // Stops any video coroutine left from an earlier showing, so only one PlayVideo runs
            // at a time.
            if (_videoRoutine != null)
            {
                StopCoroutine(_videoRoutine);
            }
            _videoRoutine = null;
            _videoRoutine = StartCoroutine(bannerVideo.PlayVideo(true));

            Singleton<SoundManager>.Instance.PlayEffect(EffectSound.GameResult);

            yield return base.ShowSection();
        }

        public override void HideSection(float time = 0.1f)
        {
            base.HideSection(time);

            // While an interstitial is on screen the music stays paused, as ShowSection left it.
            if (!Singleton<AdManager>.Instance.isShowingInter)
            {
                Singleton<SoundManager>.Instance.ResumeBGM();
            }
            
            _resultBannerArea.HideAll();
            bannerVideo.HideAndPauseVideo();
        }

        public void OnStartScoreCount()
        {
            _resultScoreArea.StartChangeScoreValue();
        }

        public void OnStartCoinAnimation()
        {
            _resultScoreArea.StartCoinAnimation();
        }

        public void OnStartResultBanner()
        {
            if (_currTotalBannerHeight > 0)
            {
                _resultBannerArea.ShowResultBannerArea();
            }
        }

        public void OnEndedResultAnimation()
        {
            // Exact equality, so the rate prompt fires only on the run where reviewCount matches
            // the configured count, not on later ones.
            if (Singleton<GameDataManager>.Instance.userInfo.reviewCount == SdbInstance<CommonSetting>.Get().showReviewCount)
            {
                Singleton<NotificationManager>.Instance.TestRateApp();
            }
        }

        public void OnPressedRankingButton()
        {
            Singleton<GameServiceManager>.Instance.ShowHighScoreRanking(RankingBoardType.showAll);
        }

        public void OnPressedRetryButton()
        {
            Debug.Log("CURR INTER COUNT : " + GlobalValue.currInterCount + ", INTERVAL : " + _commonSetting.interInterval);
            // Each retry or home press counts toward the interval; with interInterval 3, the first
            // two presses show nothing and the third shows an ad and resets the count to 0.
            GlobalValue.currInterCount++;
            if (GlobalValue.currInterCount >= _commonSetting.interInterval)
            {
                Singleton<AdManager>.Instance.ShowInterstitial();
                GlobalValue.currInterCount = 0;
            }

            // Releases the current game before reloading the in-game scene.
            Singleton<IngameController>.Instance.ReleaseGame();
            Singleton<GameSceneManager>.Instance.ChangeScene(SceneType.InGame);
        }

        public void OnPressedHomeButton()
        {
            Debug.Log("CURR INTER COUNT : " + GlobalValue.currInterCount + ", INTERVAL : " + _commonSetting.interInterval);
            GlobalValue.currInterCount++;
            if (GlobalValue.currInterCount >= _commonSetting.interInterval)
            {
                Singleton<AdManager>.Instance.ShowInterstitial();
                GlobalValue.currInterCount = 0;
            }

            Singleton<GameSceneManager>.Instance.ChangeScene(SceneType.Title);
        }
    }
}

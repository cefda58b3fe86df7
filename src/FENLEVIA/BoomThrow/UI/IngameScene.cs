/*
 * In-game screen that picks its section from game state. When returning from a stacked scene
 * change it opens results directly; otherwise it opens the play section and waits for
 * IngameController's show. The game starts after the scene is shown and is released when it is
 * dismissed. Score and stage changes pass through to the play section.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using FENLEVIA.BoomThrow.Base;
using FENLEVIA.BoomThrow.Ingame;
using FENLEVIA.BoomThrow.Native;
using FENLEVIA.Util;
using UnityEngine;
using UnityEngine.UI;

namespace FENLEVIA.BoomThrow.UI
{
    public class IngameScene : SceneBase
    {
        private IngameSection _ingameSection;
        
        public override void PreInit()
        {
            base.PreInit();
            // Cached once; the section dictionary must contain this key for the score and stage
            // methods below.
            _ingameSection = (IngameSection) _sectionDictionary["Ingame"];
        }

        public override IEnumerator ShowWill()
        {
            Singleton<AdManager>.Instance.ShowBanner(true, 0);
            // The result path skips the controller's show step.
            if (GlobalValue.isGoResult)
            {
                ChangeSection("Result");
                yield return base.ShowWill();
                yield break;
            }

            ChangeSection("Ingame");
            yield return base.ShowWill();
            yield return IngameController.Instance.ShowWill();
        }
        
        public override void ShowDone()
        {
            base.ShowDone();
            IngameController.Instance.InitGame();
        }

        public override void DismissDone()
        {
            base.DismissDone();
            IngameController.Instance.ReleaseGame();
        }
        
        public void OnGameOver(bool isContinued)
        {
            // The first game over leads to the continue prompt; a game over after a continue goes
            // straight to results.
            if (!isContinued)
                ChangeSection("Continue");
            else
                ChangeSection("Result");
        }

        public void OnTimerEnded()
        {
            ChangeSection("Result");
        }

        public void RestartGame()
        {
            IngameController.Instance.ResetGame();
        }
        
        public override void OnPressedBackKey()
        {
            // The back key acts only on the result section, returning to the title scene.
            if (currSection == "Result")
            {
                Singleton<GameSceneManager>.Instance.ChangeScene(SceneType.Title, false, false);
            }
        }

        public void OnChangedScoreText(int newScore)
        {
            _ingameSection.OnChangedScoreText(newScore);
        }

        public void OnChangedTitleText(int newStage)
        {
            _ingameSection.OnChangedTitleText(newStage);
        }
    }
}

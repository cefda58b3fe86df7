/*
 * Play-time overlay showing the score and stage title. Showing it resets both and hides the
 * topbar, and each non-zero score change punches the score text.
 */
using System.Collections;
using DG.Tweening;
using FENLEVIA.BoomThrow.Base;
using FENLEVIA.Util;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace FENLEVIA.BoomThrow.UI
{
    public class IngameSection : AnimationSection
    {
        [SerializeField] private TextMeshPro _scoreTextMesh;
        [SerializeField] private Text _titleText;
        
        public override IEnumerator ShowSection()
        {
            Singleton<CommonTopbar>.Instance.HideAll(false);
            _scoreTextMesh.text = "0";
            _titleText.text = "STAGE 1";
            
            yield return base.ShowSection();
        }

        public void OnChangedScoreText(int newValue)
        {
            _scoreTextMesh.text = newValue.ToString();

            if (newValue == 0)
                return;
            
            // Completes any running punch first so repeated updates don't stack scale offsets.
            _scoreTextMesh.transform.DOComplete();
            _scoreTextMesh.transform.DOPunchScale(new Vector3(0.3f, 0.3f, 0), 0.3f, 2, 0);
        }

        public void OnChangedTitleText(int newStage)
        {
            // newStage is zero-based: 0 shows STAGE 1.
            _titleText.text = "STAGE " + (newStage+1);
        }
    }
}

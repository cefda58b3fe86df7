/*
 * Result-screen score panel. InitResultScoreArea fills best score, reward and combo and zeroes the
 * shown score. StartChangeScoreValue then tweens it to the final score, and StartCoinAnimation
 * counts the topbar coins to the saved total.
 */
using DG.Tweening;
using FENLEVIA.BoomThrow.Base;
using FENLEVIA.BoomThrow.Data;
using FENLEVIA.Util;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace FENLEVIA.BoomThrow.UI
{
	public class ResultScoreArea : MonoBehaviour
	{
		[SerializeField]
		private Text _scoreText;

		[SerializeField]
		private Text _rewardCoinText;
		[SerializeField]
		private Text _bestScoreText;
		[SerializeField]
		private Text _currComboText;

		private int _showingScore;
		
		private int _endShowScore;
		/// <summary>
		/// The setter also writes the label, so each tween step updates the text.
		/// </summary>
		public int ShowingScore
		{
			get { return _showingScore; }
			set
			{
				_showingScore = value;
				_scoreText.text = _showingScore.ToString();
			}
		}
		
		public void InitResultScoreArea(int score, int bestScore, int reward, int currCombo)
		{
			ShowingScore = 0;
			_endShowScore = score;
			_bestScoreText.text = "Best: " + bestScore;
			_rewardCoinText.text = reward.ToString();
			_currComboText.text = "Combo: " + currCombo;
		}
		
		public void StartChangeScoreValue()
		{
			// Counts from the shown value to the target in 0.2 seconds, fast at first and then
			// easing out.
			DOTween.To(() => ShowingScore, (n) => { ShowingScore = n; }, _endShowScore, 0.2f).SetEase(Ease.OutQuart);
		}
		
		public void StartCoinAnimation()
		{
			Singleton<CommonTopbar>.Instance.ChangeGoodsValue(GoodsType.Coin, Singleton<GameDataManager>.Instance.userInfo.coin, GoodsChangeType.CountUp, 0.2f);
		}
	}
}

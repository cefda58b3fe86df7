/*
 * Result banner that leads to drawing a new bomb. It is showable only while coins reach the dice
 * price and fewer skins are owned than exist. Pressing it flags an immediate draw and opens the
 * bomb store.
 */
using DG.Tweening;
using FENLEVIA.BoomThrow.Base;
using FENLEVIA.BoomThrow.Data;
using FENLEVIA.Util;
using UnityEngine;
using UnityEngine.UI;

namespace FENLEVIA.BoomThrow.UI
{
	public class GetNewBombResultBanner : ResultBannerBase
	{
		[SerializeField] private Transform _diceIcon;

		private Sequence _sequence;

		private int _dicePrice;
		private int _boomListCount;
		
        public override void PreInit()
        {
            base.PreInit();
			_dicePrice = SdbInstance<CommonSetting>.Get().dicePrice;
			_boomListCount = SdbInstance<CommonSetting>.Get().skinSprites.Length;

			// Built once and paused. Each loop is a half-second punch rotation followed by a
			// zero-move tween delayed 2 seconds, leaving a pause between wiggles.
			_sequence = DOTween.Sequence();
			_sequence.Append(_diceIcon.DOPunchRotation(new Vector3(0, 0, 40f), 0.5f, 10, 1));
			_sequence.Append(_diceIcon.DOLocalMoveX(0f, 0).SetDelay(2).SetRelative());
			_sequence.SetLoops(-1);
			_sequence.Pause();
        }

        public override void ShowDone()
        {
	        _sequence.Restart();
        }

        public override void HideResultBanner()
        {
	        base.HideResultBanner();
	        
	        // Restart then Pause rewinds the dice to its start pose and holds it until the next
	        // ShowDone.
	        _sequence.Restart();
	        _sequence.Pause();
        }

        public override bool IsCanShow()
        {
	        var userInfo = Singleton<GameDataManager>.Instance.userInfo;

			return userInfo.coin >= _dicePrice && userInfo.boomIdList.Count < _boomListCount;
        }

        public override void OnPressedBanner()
        {
	        GlobalValue.isImmediatelyGetBoom = true;
	        Singleton<GameSceneManager>.Instance.ChangeScene(SceneType.BoomStore);
        }
	}
}

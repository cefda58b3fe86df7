/*
 * Limits how many rewarded videos of each kind a player can finish before a cooldown, and drives
 * the buttons that offer them. AdManager calls PreInit during its own init and calls
 * OnShowDoneRewardVideo when a video ends. The per-type counts and reset hours are public fields
 * that FirebaseManager overwrites with remote values. A registered button is enabled only once the
 * stored reset time for its reward type has passed, and Update counts disabled buttons down until
 * then.
 */
using System.Collections.Generic;
using System;
using FENLEVIA.BoomThrow.Data;
using FENLEVIA.BoomThrow.Ingame;
using FENLEVIA.BoomThrow.UI;
using FENLEVIA.Util;
using UnityEngine;

namespace FENLEVIA.BoomThrow.Native
{
	public class AdListener : MonoBehaviour
	{
		private AdInfo _adInfo;
		private CommonSetting _commonSetting;

		/// <summary>
		/// Views allowed before the coin reward locks, and the hour at which the lock lifts. The
		/// hour is passed to the DateTime constructor, so it must be 0 to 23.
		/// </summary>
		public int coinRewardCount;
		public int coinRewardResetHour;

		public int continueRewardCount;
		public int continueRewardResetHour;

		public bool IsEnableCoinReward;

		public List<ICoolDownButton> coolDownButtons = new List<ICoolDownButton>();

		public void PreInit ()
		{
			_adInfo = Singleton<GameDataManager>.Instance.adInfo;
			_commonSetting = SdbInstance<CommonSetting>.Get ();
		}

		public void AddCoolDownButton (ICoolDownButton cooldownButton)
		{
			var rewardType = cooldownButton.rewardType;
			var enabled = IsEnableRewardType (rewardType);
			cooldownButton.EnableButton (enabled);

			coolDownButtons.Add (cooldownButton);
		}

		/// <summary>
		/// A reward type is open only when its reset time lies strictly in the past; a left time of
		/// exactly zero still counts as locked.
		/// </summary>
		private bool IsEnableRewardType (RewardType rewardType)
		{
			var leftTime = GetLeftTime (rewardType);
			return leftTime < new TimeSpan ();
		}

		private void Update ()
		{
			if (coolDownButtons.Count == 0)
				return;
			
			foreach (var coolDownButton in coolDownButtons)
			{
				// Only disabled buttons are polled. Once re-enabled, a button is not touched here
				// again until EnableButtons locks it.
				if (!coolDownButton.IsEnabled)
				{
					var leftTime = GetLeftTime (coolDownButton.rewardType);
					if (leftTime < new TimeSpan ())
					{
						coolDownButton.EnableButton (true);
					}
					else
					{
						coolDownButton.UpdateCoolDown (leftTime);
					}
				}
			}
		}

		private TimeSpan GetLeftTime (RewardType buttonRewardType)
		{
			switch (buttonRewardType)
			{
				case RewardType.coinReward:
					return _adInfo.resetCoinTime - DateTime.Now;

				case RewardType.continueReward:
					return _adInfo.resetContinueTime - DateTime.Now;
				
				default:
					// Any reward type other than coin or continue throws, so AddCoolDownButton and
					// Update fail for such a button.
					throw new UnityException ("NO Reward Type: " + buttonRewardType);
			}
		}

		public void OnShowDoneRewardVideo (RewardType rewardType, bool isRewarded)
		{
			switch (rewardType)
			{
				case RewardType.coinReward:
					if (isRewarded)
					{
						var userInfo = Singleton<GameDataManager>.Instance.userInfo;

						userInfo.coin += _commonSetting.adReward;
						userInfo.SaveData ("coin");
						Singleton<CommonTopbar>.Instance.ChangeGoodsValue (GoodsType.Coin, userInfo.coin, GoodsChangeType.CountUp, 0.2f);
					}

					if (GlobalValue.coinRewardInResultBanner)
					{
						GlobalValue.coinRewardInResultBanner = false;
						Singleton<GameSceneManager>.Instance.ChangeScene (SceneType.Title, false, false);
					}

					_adInfo.currCoinRewardCount++;
					
					Debug.Log ("CURR: " + _adInfo.currCoinRewardCount + ", COIN MAX COUNT: " + coinRewardCount);
					// Reset time example: with reset hour 9 at 08:00 the lock lifts today at
					// 09:00; at 14:30 the hour is past, so it lifts tomorrow at 09:00. With reset
					// hour 0 the test always holds, so the lock lasts until the next midnight.
					if (_adInfo.currCoinRewardCount >= coinRewardCount)
					{
						Debug.Log ("LOCKED COIN AD");
						var now = DateTime.Now;

						var resetHour = coinRewardResetHour;
						int addDay = 0;
						if (now.Hour >= resetHour)
						{
							addDay = 1;
						}

						var tommorow = now.AddDays (addDay);

						var setTime = new DateTime (tommorow.Year, tommorow.Month, tommorow.Day, resetHour, 0, 0);

						Debug.Log ("RESET TIME : " + setTime);

						_adInfo.resetCoinTime = setTime;
						// The counter returns to zero when the lock is set, so the next window
						// starts with the full allowance.
						_adInfo.currCoinRewardCount = 0;
						_adInfo.SaveData ("resetCoinTime", "currCoinRewardCount");

						EnableButtons (RewardType.coinReward, false);
					}
					else
					{
						_adInfo.SaveData ("currCoinRewardCount");
					}

					break;

				case RewardType.continueReward:
					// Continue path: the popup is hidden and the run is resumed or ended. The
					// count rises either way, so a video closed without reward also uses up one
					// continue.
					Singleton<PopupManager>.Instance.PopHidePopup ();

					if (isRewarded)
					{
						Singleton<IngameController>.Instance.ContinueGame ();
					}
					else
					{
						Singleton<IngameController>.Instance.OnEndedGame ();
					}

					_adInfo.currContinueRewardCount++;
					if (_adInfo.currContinueRewardCount >= continueRewardCount)
					{
						Debug.Log ("CONTINUE IS LOCKED!!");
						var now = DateTime.Now;

						var resetHour = continueRewardResetHour;
						int addDay = 0;
						if (now.Hour >= resetHour)
						{
							addDay = 1;
						}

						var tommorow = now.AddDays (addDay);

						var setTime = new DateTime (tommorow.Year, tommorow.Month, tommorow.Day, resetHour, 0, 0);

						Debug.Log ("RESET TIME : " + setTime);
						_adInfo.currContinueRewardCount = 0;
						_adInfo.resetContinueTime = setTime;
						_adInfo.SaveData ("currContinueRewardCount", "resetContinueTime");
					}
					else
					{
						_adInfo.SaveData ("currContinueRewardCount");
					}

					break;
			}
		}

		private void EnableButtons (RewardType rewardType, bool enable)
		{
			foreach (var coolDownButton in coolDownButtons)
			{
				if (coolDownButton.rewardType == rewardType)
				{
					coolDownButton.EnableButton (enable);
				}
			}
		}
	}
}

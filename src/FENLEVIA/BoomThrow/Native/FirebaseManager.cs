/*
 * Starts Firebase and seeds Remote Config defaults, then fetches remote values into the shared
 * CommonSetting and the AdListener limits; it also sends analytics events. InitFirebaseManager
 * checks dependencies asynchronously, and only when they are available does it set defaults, fetch
 * and enable analytics. The fetch continuation copies values whatever the fetch outcome, so a
 * failed fetch still writes the defaults or the previously active values. RemoteConfig holds the
 * parameter keys shared by the defaults and the reads.
 */
using System;
using System.Collections.Generic;
using Firebase;
using Firebase.Analytics;
using Firebase.RemoteConfig;
using FENLEVIA.Util;
using UnityEngine;

namespace FENLEVIA.BoomThrow.Native
{
	public static class RemoteConfig
	{
		public static string coinRewardResetHour = "coin_reward_cooltime_reset_hour";
		public static string coinRewardCount = "coin_reward_count";

		public static string continueRewardResetHour = "continue_reward_reset_hour";
		public static string continueRewardCount = "continue_reward_count";
		
		public static string interGameInterval = "inter_game_interval";
		public static string mpCoinPacingMin = "mp_coin_pacing_min";
		public static string mpCoinReward = "mp_coin_reward";
		public static string coinReward = "coin_reward";
		public static string continueInterval = "continue_interval";
	}

	public class FirebaseManager : Singleton<FirebaseManager>
	{
		private bool isReadyRemoteConfig;

		/// <summary>
		/// Starts as unavailable and is replaced by the dependency check result.
		/// </summary>
		private DependencyStatus dependencyStatus = DependencyStatus.UnavailableOther;

		public void InitFirebaseManager ()
		{
			// The check result arrives in a continuation. Remote Config and analytics are set up
			// inside it, after InitFirebaseManager has already returned.
			FirebaseApp.CheckAndFixDependenciesAsync ().ContinueWith (task =>
			{
				dependencyStatus = task.Result;
				if (dependencyStatus == DependencyStatus.Available)
				{
					InitializeFirebase ();
				}
				else
				{
					Debug.Log (
						"[QX] Could not resolve all Firebase dependencies: " + dependencyStatus);
				}
			});
		}

		private void InitializeFirebase ()
		{
			InitRemoteConfig ();
			InitAnalytics ();
		}
		
		private void InitRemoteConfig ()
		{
			SetRemoteDefualtValue ();
			FetchData ();
		}

		private void SetRemoteDefualtValue ()
		{
			var commonSetting = SdbInstance<CommonSetting>.Get ();
			
			var defaults = new Dictionary<string, object> ();

			// Reward limits default to 10 views with a reset hour of 0. The other keys default to
			// the current CommonSetting values, so a missing remote value leaves them unchanged.
			defaults.Add (RemoteConfig.coinRewardResetHour, 0);
			defaults.Add (RemoteConfig.coinRewardCount, 10);
			
			defaults.Add (RemoteConfig.continueRewardResetHour, 0);
			defaults.Add (RemoteConfig.continueRewardCount, 10);

			defaults.Add (RemoteConfig.interGameInterval, commonSetting.interInterval);
			defaults.Add (RemoteConfig.mpCoinPacingMin, commonSetting.mpCoinPacingMin);
			defaults.Add (RemoteConfig.mpCoinReward, commonSetting.mpClickReward);
			defaults.Add (RemoteConfig.coinReward, commonSetting.adReward);
			defaults.Add (RemoteConfig.continueInterval, commonSetting.continuePopupInterval);

			FirebaseRemoteConfig.SetDefaults(defaults);
		}

		private void FetchData ()
		{
			// FetchAsync only fetches new data if the current data is older than the provided
			// timespan.  Otherwise it assumes the data is "recent enough", and does nothing.
			// By default the timespan is 12 hours, and for production apps, this is a good
			// number.  For this example though, it's set to a timespan of zero, so that
			// changes in the console will always show up immediately.

			var fetchTask = FirebaseRemoteConfig.FetchAsync (TimeSpan.Zero);

			fetchTask.ContinueWith (task =>
			{
				if (task.IsCanceled)
				{
					Debug.Log ("[QX] Fetch canceled.");
				}
				else if (task.IsFaulted)
				{
					Debug.Log ("[QX] Fetch encountered an error.");
				}
				else if (task.IsCompleted)
				{
					Debug.Log ("[QX] Fetch completed successfully!");
				}

				var info = FirebaseRemoteConfig.Info;
				switch (info.LastFetchStatus)
				{
					case LastFetchStatus.Success:
						// Fetched values take effect only after ActivateFetched; on failure or
						// pending status, the reads below get the previously active values or the
						// defaults.
						var loadSucc = FirebaseRemoteConfig.ActivateFetched ();
						Debug.Log (String.Format (
							"[QX] Remote data loaded and ready (last fetch time {0}), activatedfetch : " +
							loadSucc, info.FetchTime));
						break;
					case LastFetchStatus.Failure:
						switch (info.LastFetchFailureReason)
						{
							case FetchFailureReason.Error:
								Debug.Log ("[QX] Fetch failed for unknown reason");
								break;
							case FetchFailureReason.Throttled:
								Debug.Log (
									"[QX] Fetch throttled until " + info.ThrottledEndTime);
								break;
						}

						break;
					case LastFetchStatus.Pending:
						Debug.Log ("[QX] Latest Fetch call still pending.");
						break;
				}

				// Runs after every outcome of the switch, including statuses not listed.
				AsyncCommonSetting (); 
			});
		}

		private void AsyncCommonSetting ()
		{
			var commonSetting = SdbInstance<CommonSetting>.Get ();

			// Writing the AdListener fields relies on AdManager's instance and its adListener
			// reference existing by the time the fetch finishes.
			var adListener = Singleton<AdManager>.Instance.adListener;
			
			commonSetting.interInterval = GetIntvalue(RemoteConfig.interGameInterval);
			commonSetting.continuePopupInterval = GetIntvalue(RemoteConfig.continueInterval);
			commonSetting.mpCoinPacingMin = GetIntvalue(RemoteConfig.mpCoinPacingMin);
			commonSetting.mpClickReward = GetIntvalue(RemoteConfig.mpCoinReward);
			commonSetting.adReward = GetIntvalue(RemoteConfig.coinReward);

			adListener.coinRewardCount = GetIntvalue(RemoteConfig.coinRewardCount);
			adListener.coinRewardResetHour = GetIntvalue(RemoteConfig.coinRewardResetHour);
			adListener.continueRewardCount = GetIntvalue(RemoteConfig.continueRewardCount);
			adListener.continueRewardResetHour = GetIntvalue(RemoteConfig.continueRewardResetHour);
		}

		public int GetIntvalue (string config)
		{
			// The remote value is read as a long and narrowed to int with an unchecked cast.
			return (int)FirebaseRemoteConfig.GetValue (config).LongValue;
		}
		
		public void InitAnalytics ()
		{
			FirebaseAnalytics.SetAnalyticsCollectionEnabled (true);
		}

		public void AnalyticsStartTutorial ()
		{
			Debug.Log ("[QX] LOG_ TUTO START");
			FirebaseAnalytics.LogEvent (FirebaseAnalytics.EventTutorialBegin);
		}

		public void AnalyticsEndTutorial ()
		{
			Debug.Log ("[QX] LOG_ TUTO END");
			FirebaseAnalytics.LogEvent (FirebaseAnalytics.EventTutorialComplete);
		}

		public void AnalyticsPlayDoneCount (int userInfoPlayCount)
		{
			Debug.Log ("[QX] LOG_ PLAY COUNT: " + userInfoPlayCount);

			// Only milestone counts are logged. For example, 6 falls to the default and returns,
			// while 25 logs the event PlayCount_25.
			switch (userInfoPlayCount)
			{
				case 1:
				case 2:
				case 3:
				case 4:
				case 5:
				case 10:
				case 25:
				case 50:
				case 75:
				case 100:
					break;
				default:
					return;
			}

			FirebaseAnalytics.LogEvent ("PlayCount_" + userInfoPlayCount);
		}

		public void AnalyticsAllScore (int userScore)
		{
			// Every score is logged as an event, unlike the best score, which is bucketed.
			FirebaseAnalytics.LogEvent ("Game", "Score", userScore);
		}

		public void AnalyticsBestScore (int userScore)
		{
			// Scores are grouped in tens: 37 becomes 30 and gives "30 - 39"; 123 becomes 120,
			// which is 100 or more, so it gives "120+". The label is stored as a user property,
			// not an event.
			var userScoreByTen = userScore / 10;
			var kindaOfScore = userScoreByTen * 10;
			var maxScore = kindaOfScore + 9;

			var scoreText = string.Empty;

			if (kindaOfScore >= 100)
				scoreText = kindaOfScore + "+";
			else
				scoreText = kindaOfScore + " - " + maxScore;

			Debug.Log ("[QX] LOG_ SCORE : " + scoreText);
			FirebaseAnalytics.SetUserProperty ("UserScore", scoreText);
		}

		public void AnalyticsCharacterCount (int userCharacterCount)
		{
			// Same milestone filter as play counts: 7 returns silently, while 15 logs
			// CharacterCount_15.
			switch (userCharacterCount)
			{
				case 1:
				case 2:
				case 3:
				case 4:
				case 5:
				case 10:
				case 15:
				case 20:
				case 25:
				case 30:
					break;
				default:
					return;
			}

			FirebaseAnalytics.LogEvent ("CharacterCount_" + userCharacterCount);
		}
	}
}

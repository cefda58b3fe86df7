/*
 * Signs the player in to the platform game service through the native plugin, opens leaderboards
 * and reports scores. Leaderboard ids come from the plugin's metadata collection at init: the
 * first entry is best score and the second is best combo. Each ranking type maps to one of those
 * ids. Login and score reports finish in callbacks that only log the outcome.
 */
using FENLEVIA.BoomThrow.Data;
using FENLEVIA.BoomThrow.UI;
using FENLEVIA.Util;
using UnityEngine;
using VoxelBusters.Utility;
using VoxelBusters.NativePlugins;
#pragma warning disable 0168 // variable declared but not used.
#pragma warning disable 0219 // assigned but its value is never used.
#pragma warning disable 0414 // private field assigned but not used.


namespace FENLEVIA.BoomThrow.Native
{
	public class GameServiceManager : Singleton<GameServiceManager>
	{
		private string highScoreID;
		private string highComboID;

		private bool isShowing;

		public void InitGameServiceManager ()
		{
			if (NPSettings.GameServicesSettings.LeaderboardMetadataCollection != null)
			{
				// Needs at least two leaderboard entries in the plugin settings; with a null
				// collection both ids stay null.
				highScoreID = NPSettings.GameServicesSettings.LeaderboardMetadataCollection[0].GlobalID;
				highComboID = NPSettings.GameServicesSettings.LeaderboardMetadataCollection[1].GlobalID;
			}

			LoginGameService ();
		}

		public void LoginGameService ()
		{
			if(!NPBinding.GameServices.IsAvailable())
				return;
			
			NPBinding.GameServices.LocalUser.Authenticate((_success, _error) => 
			{
				if (_success)
				{
					Debug.Log("Sign-In Successfully");
					Debug.Log("Local User Details : " + NPBinding.GameServices.LocalUser.ToString());
				}
				else
				{
					Debug.Log("Sign-In Failed with error " + _error);
				}
			});
		}
		
		public void SignOutGameService ()
		{
			NPBinding.GameServices.LocalUser.SignOut((_success, _error) => 
			{
				if (_success)
				{
					Debug.Log("Local user is signed out successfully!");
				}
				else
				{
					Debug.Log("Request to signout local user failed.");
					Debug.Log(string.Format("Error= {0}.", _error.GetPrintableString()));
				}
			});
		}

		public void ShowHighScoreRanking (RankingBoardType rankingBoardType)
		{
			// Login is only started here; the leaderboard request below goes out without waiting
			// for it to finish.
			if (!NPBinding.GameServices.LocalUser.IsAuthenticated)
				LoginGameService ();

			switch (rankingBoardType)
			{
				case RankingBoardType.bestScore:
					ShowLeaderBoard (highScoreID);
					break;

				case RankingBoardType.bestCombo:
					ShowLeaderBoard (highComboID);
					break;
				
				case RankingBoardType.showAll:
					// A null id is passed for showAll and for any unlisted type.
					ShowLeaderBoard (null);
					break;

				default:
					ShowLeaderBoard (null);
					break;
			}
		}

		private void ShowLeaderBoard(string globalID)
		{
			// isShowing blocks a second leaderboard request until the close callback of the first
			// clears it.
			if(isShowing)
				return;

			isShowing = true;
			
			// Leaderboards open on the weekly time scope.
			NPBinding.GameServices.ShowLeaderboardUIWithGlobalID(globalID, eLeaderboardTimeScope.WEEK, (_error) => 
			{
				isShowing = false;
				Debug.Log("Closed leaderboard UI." + _error);
			});
		}

		public void ReportScore (RankingBoardType boardType, int score)
		{
			// Only bestScore and bestCombo report; showAll or any other type is ignored.
			switch (boardType)
			{
				case RankingBoardType.bestScore:
					ReportScore (highScoreID, score);
					break;

				case RankingBoardType.bestCombo:
					ReportScore (highComboID ,score);
					break;
			}
		}

		private void ReportScore(string globalID, int score)
		{
			Debug.Log("hiscoreID: " + globalID);
			
			NPBinding.GameServices.ReportScoreWithGlobalID(globalID, score, (_success, _error) => 
			{
				if(_success)
				{
					Debug.Log(string.Format("[QX] Request to report score to leaderboard with GID= {0} finished successfully.", globalID));
					Debug.Log(string.Format("[QX] New score= {0}.", score));
				}
				else
				{
					Debug.Log(string.Format("[QX] Request to report score to leaderboard with GID= {0} failed.", globalID));
					Debug.Log(string.Format("[QX] Error= {0}.", _error.GetPrintableString()));
				}
			});
		}
		
		private void OnLoadScoresFinished(Score[] _scores, Score _localUserScore, string _error)
		{
			Debug.Log ("[QX] OnLoad Score Finished");
		}
	}
}

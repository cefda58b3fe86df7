/*
 * Creates and loads the user and ad data, and resets the daily ad reward counters when the
 * calendar day changes. CheckResetTime runs once in InitGameDataManager and then every frame. When
 * the date of the stored lastCheckTime is before today, it zeroes both counters, saves them and
 * stamps lastCheckTime with the current time, so the reset happens once per new day. lastCheckTime
 * is also saved on pause and on quit.
 */
using System;
using FENLEVIA.Util;
using UnityEngine;

namespace FENLEVIA.BoomThrow.Data
{
    public class GameDataManager : Singleton<GameDataManager>
    {
        public UserInfo userInfo;
        public AdInfo adInfo;
        private CommonSetting _commonSetting;
        private bool isInit = false;

        public void InitGameDataManager()
        {
            // InitGameDataManager must run before the first Update, because CheckResetTime reads
            // userInfo.
            _commonSetting = SdbInstance<CommonSetting>.Get();
            userInfo = new UserInfo(_commonSetting);
            userInfo.LoadData();

            adInfo = new AdInfo(_commonSetting);
            adInfo.LoadData();

            isInit = true;
            CheckResetTime();
        }
        
        private void Update()
        {
            CheckResetTime();
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            if (!isInit) return;
            if (pauseStatus)
            {
                SaveLastCheckTime();
            }
        }


        public void CheckResetTime()
        {
            bool isReset = userInfo.lastCheckTime.Date < DateTime.Now.Date;
            
            if (isReset)
            {
                adInfo.currCoinRewardCount = 0;
                adInfo.currContinueRewardCount = 0;
                adInfo.SaveData("currCoinRewardCount", "currContinueRewardCount");
                SaveLastCheckTime();
            }
        }

        private void OnApplicationQuit()
        {
            SaveLastCheckTime();
        }

        private void SaveLastCheckTime()
        {
            userInfo.lastCheckTime = DateTime.Now;
            userInfo.SaveData("lastCheckTime");
        }
    }
}

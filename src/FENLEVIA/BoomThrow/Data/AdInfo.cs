/*
 * Holds the ad reward counters and reset times and stores them through ES2 under tags in
 * AdInfo.txt. The constructor copies the counters from commonSetting.adInfo and stamps all three
 * reset times with the current time. LoadData then replaces each field with its stored value,
 * passing the current field value as the default. SaveData writes only the fields whose tags it is
 * given.
 */
using System;
using FENLEVIA.Util;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace FENLEVIA.BoomThrow.Data
{
    [Serializable]
    public class AdInfo : DataBase
    {
        public int currCoinRewardCount;
        public int currContinueRewardCount;
        public DateTime resetCoinTime;
        public DateTime resetContinueTime;
        public DateTime resetMpCoinTime;

        public AdInfo(CommonSetting commonSetting) : base(commonSetting)
        {
            var adInfo = commonSetting.adInfo;
            currCoinRewardCount = adInfo.currCoinRewardCount;
            currContinueRewardCount = adInfo.currContinueRewardCount;
            resetCoinTime = DateTime.Now;
            resetContinueTime = DateTime.Now;
            resetMpCoinTime = DateTime.Now;
        }

        public override void LoadData()
        {
            // Each field's current value is passed as the default, so the constructor must have
            // set it before LoadData runs.
            currCoinRewardCount = GameUtil.ES2Load<int>(GetTagInIdentifier("currCoinRewardCount"), currCoinRewardCount);
            currContinueRewardCount =
                GameUtil.ES2Load<int>(GetTagInIdentifier("currContinueRewardCount"), currContinueRewardCount);
            resetCoinTime = GameUtil.ES2Load<DateTime>(GetTagInIdentifier("resetCoinTime"), resetCoinTime);
            resetContinueTime = GameUtil.ES2Load<DateTime>(GetTagInIdentifier("resetContinueTime"), resetContinueTime);
            resetMpCoinTime = GameUtil.ES2Load<DateTime>(GetTagInIdentifier("resetMpCoinTime"), resetMpCoinTime);
        }

        public override void SaveData(params string[] tags)
        {
            // A null tag array saves nothing. An unknown tag logs an error and is skipped, and the
            // remaining tags still save.
            if (tags == null) return;
            foreach (var tag in tags)
            {
                switch (tag)
                {
                    case "currCoinRewardCount":
                        ES2.Save(currCoinRewardCount, GetTagInIdentifier("currCoinRewardCount"));
                        break;
                    case "currContinueRewardCount":
                        ES2.Save(currContinueRewardCount, GetTagInIdentifier("currContinueRewardCount"));
                        break;
                    case "resetCoinTime":
                        ES2.Save(resetCoinTime, GetTagInIdentifier("resetCoinTime"));
                        break;
                    case "resetContinueTime":
                        ES2.Save(resetContinueTime, GetTagInIdentifier("resetContinueTime"));
                        break;
                    case "resetMpCoinTime":
                        ES2.Save(resetMpCoinTime, GetTagInIdentifier("resetMpCoinTime"));
                        break;

                    default:
                        Debug.LogError("Not have a tag!!: " + tag);
                        break;
                }
            }
        }

        /// <summary>
        /// Builds the ES2 identifier: the tag "resetCoinTime" gives "AdInfo.txt?tag=resetCoinTime",
        /// and a null or empty tag gives the bare file name.
        /// </summary>
        protected override string GetTagInIdentifier(string tag)
        {
            var fileName = "AdInfo.txt";

            if (string.IsNullOrEmpty(tag))
            {
                return fileName;
            }

            return fileName + "?tag=" + tag;
        }
    }
}

/*
 * Holds the player's stored profile, such as coins, best score and combo, owned bomb ids, sound
 * settings and play counters, and saves each field under its own tag in UserInfo.txt through ES2.
 * The constructor copies defaults from commonSetting.defaultInfo. LoadData replaces each field
 * with its stored value, and SaveData writes only the tags it is given. GameDataManager reads and
 * saves lastCheckTime to drive the daily reset.
 */
using System;
using System.Collections.Generic;
using FENLEVIA.Util;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace FENLEVIA.BoomThrow.Data
{
    [Serializable]
    public class UserInfo : DataBase
    {
        public int coin;
        public int bestScore;
        public int bestCombo;
        public List<int> boomIdList; // 유저가 가지고 있는 폭탄 목록
        public int boomUsingId; // 유저가 사용하고 있는 폭탄 번호
        public int coinBonusClearHoles; // N칸 지우기 보상을 위해 기록하는 지운 홀의 수
        public bool isBgmOn; // bgm on off
        public bool isSfxOn; // sfx on off
        public bool isRemovedAd;
        public bool isPlayedTutorial;
        public int reviewCount;
        public int playCount;
        /// <summary>
        /// Time of the last daily-reset check; GameDataManager compares its date with today's.
        /// </summary>
        public DateTime lastCheckTime;

        public UserInfo(CommonSetting commonSetting) : base(commonSetting)
        {
            var userInfo = commonSetting.defaultInfo;
            coin = userInfo.coin;
            bestScore = userInfo.bestScore;
            // Builds a new list from a copied array, so adding bomb ids to this profile leaves the
            // default list unchanged.
            boomIdList = new List<int>(userInfo.boomIdList.ToArray());
            boomUsingId = userInfo.boomUsingId;
            coinBonusClearHoles = userInfo.coinBonusClearHoles;
            bestCombo = userInfo.bestCombo;
            isBgmOn = userInfo.isBgmOn;
            isSfxOn = userInfo.isSfxOn;
            isRemovedAd = userInfo.isRemovedAd;
            isPlayedTutorial = userInfo.isPlayedTutorial;
            reviewCount = userInfo.reviewCount;
            playCount = userInfo.playCount;
            // Default taken from settings; LoadData does not use it as its default.
            lastCheckTime = userInfo.lastCheckTime;
        }

        public override void LoadData()
        {
            // Each call passes the field's current value, set by the constructor, as the default.
            coin = GameUtil.ES2Load<int>(GetTagInIdentifier("coin"), coin);
            bestScore = GameUtil.ES2Load<int>(GetTagInIdentifier("bestScore"), bestScore);
            // The list goes through the list variant of the loader, with the copied default list
            // as its default.
            boomIdList = GameUtil.ES2LoadList<int>(GetTagInIdentifier("boomIdList"), boomIdList);
            boomUsingId = GameUtil.ES2Load<int>(GetTagInIdentifier("boomUsingId"), boomUsingId);
            coinBonusClearHoles = GameUtil.ES2Load<int>(GetTagInIdentifier("coinBonusClearHoles"), coinBonusClearHoles);
            bestCombo = GameUtil.ES2Load<int>(GetTagInIdentifier("bestCombo"), bestCombo);
            isBgmOn = GameUtil.ES2Load<bool>(GetTagInIdentifier("isBgmOn"), isBgmOn);
            isSfxOn = GameUtil.ES2Load<bool>(GetTagInIdentifier("isSfxOn"), isSfxOn);
            isRemovedAd = GameUtil.ES2Load<bool>(GetTagInIdentifier("isRemovedAd"), isRemovedAd);
            isPlayedTutorial = GameUtil.ES2Load<bool>(GetTagInIdentifier("isPlayedTutorial"), isPlayedTutorial);
            reviewCount = GameUtil.ES2Load<int>(GetTagInIdentifier("reviewCount"), reviewCount);
            playCount = GameUtil.ES2Load<int>(GetTagInIdentifier("playCount"), playCount);
            // Unlike the other fields, the default here is the current time. If ES2Load returns
            // that default, the date equals today and CheckResetTime makes no reset.
            lastCheckTime =
                GameUtil.ES2Load<DateTime>(
                    GetTagInIdentifier("lastCheckTime"), DateTime.Now);
        }

        public override void SaveData(params string[] tags)
        {
            // A null array saves nothing. Each tag is saved on its own, and an unknown tag logs an
            // error without stopping the rest; for example, SaveData("coin", "bestScore") writes
            // just those two fields.
            if (tags == null) return;

            foreach (var tag in tags)
            {
                switch (tag)
                {
                    case "coin":
                        // Uses tag itself, which is "coin" in this branch, so the identifier
                        // follows the same pattern as the other fields.
                        ES2.Save(coin, GetTagInIdentifier(tag));
                        break;
                    case "bestScore":
                        ES2.Save(bestScore, GetTagInIdentifier("bestScore"));
                        break;
                    case "boomIdList":
                        ES2.Save(boomIdList, GetTagInIdentifier("boomIdList"));
                        break;
                    case "boomUsingId":
                        ES2.Save(boomUsingId, GetTagInIdentifier("boomUsingId"));
                        break;
                    case "coinBonusClearHoles":
                        ES2.Save(coinBonusClearHoles, GetTagInIdentifier("coinBonusClearHoles"));
                        break;
                    case "bestCombo":
                        ES2.Save(bestCombo, GetTagInIdentifier("bestCombo"));
                        break;
                    case "isBgmOn":
                        ES2.Save(isBgmOn, GetTagInIdentifier("isBgmOn"));
                        break;
                    case "isSfxOn":
                        ES2.Save(isSfxOn, GetTagInIdentifier("isSfxOn"));
                        break;
                    case "isRemovedAd":
                        ES2.Save(isRemovedAd, GetTagInIdentifier("isRemovedAd"));
                        break;
                    case "isPlayedTutorial":
                        ES2.Save(isPlayedTutorial, GetTagInIdentifier("isPlayedTutorial"));
                        break;
                    case "reviewCount":
                        ES2.Save(reviewCount, GetTagInIdentifier("reviewCount"));
                        break;
                    case "playCount":
                        ES2.Save(playCount, GetTagInIdentifier("playCount"));
                        break;
                    case "lastCheckTime":
                        ES2.Save(lastCheckTime, GetTagInIdentifier("lastCheckTime"));
                        break;
                    default:
                        Debug.LogError("Not have a tag!!: " + tag);
                        break;
                }
            }
        }

        /// <summary>
        /// Same identifier scheme as AdInfo but with UserInfo.txt: "coin" gives
        /// "UserInfo.txt?tag=coin", and a null or empty tag gives the file name alone.
        /// </summary>
        protected override string GetTagInIdentifier(string tag)
        {
            var fileName = "UserInfo.txt";

            if (string.IsNullOrEmpty(tag))
            {
                return fileName;
            }

            return fileName + "?tag=" + tag;
        }
    }
}

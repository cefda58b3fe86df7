/*
 * Decides when a coin bonus appears from the number of holes cleared, and hands out pooled bonus
 * objects. InitBonusController builds a pool for each bonus type in the given dictionary.
 * OnInitGame loads the cleared-hole remainder saved by earlier runs. CheckBonus adds that
 * remainder to the current count and queues a coin whenever the sum reaches a multiple of the coin
 * interval. SaveClearHoleCache and ReleaseBonusController store the new remainder, so progress
 * toward the next coin carries over between games.
 */
using FENLEVIA.Util;
using FENLEVIA.BoomThrow.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace FENLEVIA.BoomThrow.Ingame
{
    [Serializable]
    public class BonusPrefablDictionary : SerializableDictionary<BonusType, Bonus>
    {
    }

    public class BonusController : Singleton<BonusController>
    {
        // 모든 홀 보너스 종류에 대한 데이터
        private HoleBonusDictionary _holeBonusDictionary;

        [SerializeField]
        private BonusPrefablDictionary _bonusPrefabDic;

        // Pool된 Bonus들은 이곳에 저장합니다.
        private Dictionary<BonusType, ObjectPool<Bonus>> _bonusObjectPoolsDic;

        // Show해야되는 Bonus의 Type의 큐입니다.
        private Queue<BonusType> _showBonusTypesQueue;
        // coin을 체크하기 위한 값입니다. 
        private int _coinBonusCheckingHoles;
        // coin의 체크 횟수
        private int _checkingDoneBonusCoinHoles;
        public void InitBonusController(HoleBonusDictionary holeBonusDictionary)
        {
            // 큐 초기화
            _bonusObjectPoolsDic = new Dictionary<BonusType, ObjectPool<Bonus>>();
            _showBonusTypesQueue = new Queue<BonusType>();

            _holeBonusDictionary = holeBonusDictionary;

            foreach (var pair in holeBonusDictionary)
            {
                // Every type in holeBonusDictionary needs a prefab in _bonusPrefabDic, or this
                // lookup throws.
                _bonusObjectPoolsDic.Add(pair.Key, new ObjectPool<Bonus>(_bonusPrefabDic[pair.Key], _bonusPrefabDic[pair.Key].name, transform, 4, 2));
            }
        }

        public void OnInitGame()
        {
            // -1 matches no hole count, so the first multiple of the interval reached in this game
            // can queue a coin.
            _checkingDoneBonusCoinHoles = -1;
            LoadClearHoleCache();
            Debug.Log("[ON INIT] BONUS CONTORLLER, _coinBonusCheckingHoles: " + _coinBonusCheckingHoles);

        }
        /// <summary>
        /// Only the Coin entry updates anything; other bonus types are ignored.
        /// </summary>
        public void ReleaseBonusController(int clearHoles)
        {
            foreach (var pair in _holeBonusDictionary)
            {
                // 생성해야할 수
                int createCount = 0;

                switch (pair.Key)
                {
                    case BonusType.Coin:
                        // Keeps only the progress past the last coin: a remainder of 3, 8 holes
                        // cleared and an interval of 5 give (3 + 8) % 5 = 1 for the next game.
                        createCount = (_coinBonusCheckingHoles + clearHoles) % pair.Value.interval;
                        GameDataManager.Instance.userInfo.coinBonusClearHoles = createCount;
                        break;

                    default:
                        break;
                }
            }

            GameDataManager.Instance.userInfo.SaveData("coinBonusClearHoles");
            Debug.Log("[RELEASE] BONUSE CONTOLLER, coinBonusClearHoles: "
            + GameDataManager.Instance.userInfo.coinBonusClearHoles + $", _coinBonusCheckingHoles: {_coinBonusCheckingHoles}");
        }

        public void SaveClearHoleCache(int clearHoles)
        {
            foreach (var pair in _holeBonusDictionary)
            {
                int createCount = 0;
                switch (pair.Key)
                {
                    case BonusType.Coin:
                        // Same remainder calculation as ReleaseBonusController.
                        createCount = (_coinBonusCheckingHoles + clearHoles) % pair.Value.interval;
                        GameDataManager.Instance.userInfo.coinBonusClearHoles = createCount;
                        break;

                    default:
                        break;
                }
            }

            GameDataManager.Instance.userInfo.SaveData("coinBonusClearHoles");
            GameDataManager.Instance.userInfo.SaveData("coinBonusClearHoles");
            Debug.Log("[SAVE] ClearHoles: " + GameDataManager.Instance.userInfo.coinBonusClearHoles);
        }

        public void LoadClearHoleCache()
        {
            _coinBonusCheckingHoles = GameDataManager.Instance.userInfo.coinBonusClearHoles;
            Debug.Log("[LOAD] ClearHoles: " + GameDataManager.Instance.userInfo.coinBonusClearHoles);
        }

        public Bonus CheckBonus(int currClearHoles)
        {
            // Zero cleared holes returns null without queuing anything or taking a bonus that is
            // already queued.
            if (currClearHoles == 0) return null;

            foreach (var pair in _holeBonusDictionary)
            {
                switch (pair.Key)
                {
                    case BonusType.Coin:

                        // 클리어해야할 수
                        int createCount = currClearHoles + _coinBonusCheckingHoles;

                        // With a remainder of 3 and an interval of 5, a coin is queued when the
                        // count reaches 2, 7, 12 and so on. Remembering the sum stops a repeat
                        // call with the same count from queuing a second coin.
                        if (createCount % pair.Value.interval == 0
                            && createCount != _checkingDoneBonusCoinHoles)
                        {
                            _showBonusTypesQueue.Enqueue(pair.Key);
                            _checkingDoneBonusCoinHoles = createCount;
                        }

                        break;

                    default:
                        break;
                }
            }

            return GetInBonusTypeQueue();
        }

        public Bonus GetInBonusTypeQueue()
        {
            // Returns at most one bonus per call; other queued types wait for later calls.
            if (_showBonusTypesQueue.Count == 0) return null;

            var type = _showBonusTypesQueue.Dequeue();
            return _bonusObjectPoolsDic[type].Pop();
        }

        public void PushBonus(BonusType bonusType, Bonus bonus)
        {
            _bonusObjectPoolsDic[bonusType].Push(bonus, false);
        }

        /// <summary>
        /// 게임이 종료될때 사용
        /// </summary>
        public void ClearAllBonus()
        {
            foreach (var pair in _holeBonusDictionary)
            {
                var popList = _bonusObjectPoolsDic[pair.Key].popList;
                List<Bonus> list = new List<Bonus>();

                foreach (var bonus in popList)
                {
                    // Bonuses still playing their destroy animation are skipped, because a coin
                    // returns itself to the pool in DestroyBonusEnd.
                    if (!bonus.IsPlayingDestroyAnimating)
                    {
                        list.Add(bonus);
                    }
                }
                _bonusObjectPoolsDic[pair.Key].Push(list.ToArray(), false);
            }
        }
    }
}

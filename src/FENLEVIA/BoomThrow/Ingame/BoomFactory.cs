/*
 * Wraps an object pool of Boom instances and tracks the booms currently handed out.
 * InitBoomFactory must run before GetBoom, because it builds the pool, the list and the skin
 * sprite array. GetBoom pops a boom, records it, picks its skin sprite and initializes it under
 * the view transform.
 */
using System.Collections.Generic;
using FENLEVIA.Util;
using FENLEVIA.BoomThrow.Extensions;
using FENLEVIA.BoomThrow.Data;
using UnityEngine;

namespace FENLEVIA.BoomThrow.Ingame
{

    public class BoomFactory : Singleton<BoomFactory>
    {

        [SerializeField]
        private Boom boomPrefab;

        [SerializeField]
        private Transform viewTrs;

        private ObjectPool<Boom> boomObjectPool;

        private List<Boom> boomList;

        private Sprite[] _boomSprites;

        private UserInfo _userInfo;

        public void InitBoomFactory()
        {
            boomObjectPool = new ObjectPool<Boom>(boomPrefab, "Boom", transform, 10, 5, false);
            boomList = new List<Boom>();
            _userInfo = Singleton<GameDataManager>.Instance.userInfo;
            _boomSprites = SdbInstance<CommonSetting>.Get().skinSprites;
        }
        
        public Boom GetBoom(int boomSkinId = 0)
        {
            var getBoom = boomObjectPool.Pop();
            boomList.Add(getBoom);
            var boomSkin = GetBoomSkin(boomSkinId);
            getBoom.InitBoom(viewTrs, boomSkin);
            return getBoom;
        }

        /// <summary>
        /// Only tracked booms are released, so a boom pushed twice, from its own collision and from
        /// a callback, is returned once.
        /// </summary>
        public void PushBoom(Boom push)
        {
            if (!boomList.Contains(push))
                return;
            push.ReleaseBoom();
            push.transform.SetParent(transform);
            push.transform.ResetAll();
            boomList.Remove(push);
            boomObjectPool.Push(push);
        }

        /// <summary>
        /// The loop walks backward because each PushBoom removes its entry from boomList.
        /// </summary>
        public void ClearAllBooms()
        {
            for (var i = boomList.Count - 1; i >= 0; i--)
            {
                PushBoom(boomList[i]);
            }
            boomList.Clear();
        }

        /// <summary>
        /// Indexes the skin array directly, so an id outside its bounds throws.
        /// </summary>
        private Sprite GetBoomSkin(int usingId)
        {
            return _boomSprites[usingId];
        }
    }

}

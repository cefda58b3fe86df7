/*
 * Pools effect objects per EffectType and plays them at given positions. InitIngameParticleManager
 * builds one ObjectPool per entry in the serialized dictionary, sized by that prefab's
 * effectCount, and must run before FireParticle. FireParticle pops an effect, plays it, queues it
 * and schedules CollectEffect after the effect's duration. CollectEffect returns the oldest queued
 * effect to its pool.
 */
using FENLEVIA.BoomThrow.Base;
using FENLEVIA.Util;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FENLEVIA.BoomThrow.Effect
{
    [Serializable]
    public class EffectDictionary : SerializableDictionary<EffectType, EffectBase>
    {
    }

    public class EffectInfo
    {
        public EffectBase ps;
        public EffectType psType;
    }

    public class EffectManager : Singleton<EffectManager>
    {
        [SerializeField]
        private EffectDictionary _effectDictionary;
        private Dictionary<EffectType, ObjectPool<EffectBase>> _effectPoolDic;

        private Queue<EffectInfo> endParticleQueue;

        public void InitIngameParticleManager()
        {
            _effectPoolDic = new Dictionary<EffectType, ObjectPool<EffectBase>>();
            foreach (var pair in _effectDictionary)
            {
                _effectPoolDic.Add(pair.Key,
                    new ObjectPool<EffectBase>(pair.Value, pair.Value.name, transform, pair.Value.effectCount,
                        pair.Value.effectCount));
            }

            endParticleQueue = new Queue<EffectInfo>();
        }

        public void FireParticle(EffectType particleType, Vector2 spawnPos)
        {
            EffectBase ps = _effectPoolDic[particleType].Pop();
            ps.PlayEffect(spawnPos);
            EffectInfo info = new EffectInfo();
            info.ps = ps;
            info.psType = particleType;
            // Each scheduled CollectEffect returns whichever entry is oldest in the queue.
            endParticleQueue.Enqueue(info);
            Invoke("CollectEffect", ps.GetEffectingTime());
        }

        public void FireWallParticle()
        {
            // Four effects, at the top and bottom (±6.9 on y) and at the left and right (±4.5 on
            // x).
            FireParticle(EffectType.WallDestory, new Vector2(0, 6.9f));
            FireParticle(EffectType.WallDestory, new Vector2(0, -6.9f));
            FireParticle(EffectType.WallDestory, new Vector2(-4.5f, 0));
            FireParticle(EffectType.WallDestory, new Vector2(4.5f, 0));
        }

        private void CollectEffect()
        {
            EffectInfo info = endParticleQueue.Dequeue();
            _effectPoolDic[info.psType].Push(info.ps);
        }
    }
}

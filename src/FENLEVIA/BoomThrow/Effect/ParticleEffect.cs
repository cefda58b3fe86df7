/*
 * Effect backed by a required ParticleSystem. PreInit caches the system, and PlayEffect runs the
 * base PlayEffect and then plays it. The reported duration is the upper start lifetime, which
 * EffectManager uses to time the effect's return to the pool.
 */
using FENLEVIA.BoomThrow.Base;
using UnityEngine;

namespace FENLEVIA.BoomThrow.Effect
{
    [RequireComponent(typeof(ParticleSystem))]
    public class ParticleEffect : EffectBase, MPPreInit
    {
        protected ParticleSystem _particleSystem;

        public void PreInit()
        {
            _particleSystem = GetComponent<ParticleSystem>();
        }

        public override void PlayEffect(Vector2 spawnPos)
        {
            base.PlayEffect(spawnPos);
            _particleSystem.Play();
        }

        public override float GetEffectingTime()
        {
            return _particleSystem.main.startLifetime.constantMax;
        }
    }
}

/*
 * Plays a boom explosion: particles plus a circle sprite from the current skin that fades out over
 * 0.8 seconds and grows to 1.4 scale over 0.7 seconds. The color and transform are reset first so
 * a reused effect starts fresh. GetEffectingTime reports the particles' maximum start lifetime.
 */
using DG.Tweening;
using FENLEVIA.BoomThrow.Base;
using FENLEVIA.BoomThrow.Extensions;
using FENLEVIA.BoomThrow.Skin;
using UnityEngine;

namespace FENLEVIA.BoomThrow.Ingame
{
    public class ExplodeEffect : EffectBase
    {
        [SerializeField]
        private ParticleSystem _particleSystem;

        [SerializeField]
        private SpriteRenderer _circleRenderer;

        public override void PlayEffect(Vector2 spawnPos)
        {
            base.PlayEffect(spawnPos);

            _circleRenderer.sprite = Util.Singleton<SkinManager>.Instance.GetCurrSkinBoomExplodeSprite();
            _circleRenderer.color = Color.white;
            _circleRenderer.transform.ResetAll(true);

            _particleSystem.Play();

            _circleRenderer.DOFade(0, 0.8f);
            _circleRenderer.transform.DOScale(1.4f, 0.7f).SetEase(Ease.Linear);
        }

        public override float GetEffectingTime()
        {
            return _particleSystem.main.startLifetime.constantMax;
        }
    }
}

/*
 * Drives one thrown projectile from its pooled reuse to its explosion. BoomFactory calls InitBoom
 * first, which sets the view transform and marks the boom live. PlayThrow then reparents the boom
 * to that view and starts a coroutine that moves and spins it until isExploded is set. A collision
 * with a Hole or Wall sets that flag and stops the flight. It then either invokes one of the
 * public callbacks or pushes the boom straight back to the factory. ReleaseBoom undoes the live
 * state and clears the callbacks so a pooled instance cannot notify old listeners.
 */
using System;
using System.Collections;
using DG.Tweening;
using FENLEVIA.Util;
using FENLEVIA.BoomThrow.Effect;
using FENLEVIA.BoomThrow.Sound;
using UnityEngine;

namespace FENLEVIA.BoomThrow.Ingame
{
    /// <summary>
    /// Maps each combo boost type to the particle system whose emission ShowBoomBoost turns on.
    /// </summary>
    [Serializable]
    public class EffectBoostDictionary : SerializableDictionary<EffectBoostType, ParticleSystem> { }

    public class Boom : MonoBehaviour
    {
        [SerializeField]
        private EffectBoostDictionary _effectBoostDic;

        [SerializeField]
        private SpriteRenderer _boomSpriteRenderer;

        [SerializeField]
        private SpriteRenderer _boomSpriteGlowRenderer;

        [SerializeField]
        private TrailRenderer _trailRenderer;

        [SerializeField]
        private Transform graphicTrs;

        private Transform viewTrs;

        /// <summary>
        /// Set once on a hole or wall hit. It ends the flight loop and makes later collisions and
        /// the delayed wall check do nothing. Only InitBoom clears it.
        /// </summary>
        private bool isExploded;

        private bool _isTouched;

        private EffectBoostType _currBoostType;

        [SerializeField]
        private float rotPower;

        public Action<Boom> OnSucessZoneAction;

        public Action<Boom> OnDestoryZoneAction;

        public Action<Boom> OnWallAction;

        private Collider2D _exceptionWall;

        /// <summary>
        /// True only between InitBoom and ReleaseBoom, so a pooled boom ignores collisions.
        /// </summary>
        private bool isInit;

        public void InitBoom(Transform viewTrs, Sprite skinSprite)
        {
            this.viewTrs = viewTrs;
            isExploded = false;
            _isTouched = false;
            // Clearing the trail and zeroing its time keeps a reused boom from drawing a streak
            // from where it last died.
            _trailRenderer.Clear();
            _trailRenderer.time = 0f;
            _trailRenderer.gameObject.SetActive(false);

            _exceptionWall = null;
            graphicTrs.rotation = Quaternion.identity;
            _boomSpriteRenderer.sprite = skinSprite;
            _boomSpriteGlowRenderer.sprite = skinSprite;
            graphicTrs.gameObject.SetActive(true);
            isInit = true;
        }

        /// <summary>
        /// Keeps the module of the last enabled boost so that HideBoomBoost switches off that same
        /// system.
        /// </summary>
        ParticleSystem.EmissionModule emisision;
        /// <summary>
        /// Levels 1 to 4 pick a boost, for example level 3 enables BoomBoostCombo3. Any other
        /// level, including 0 or 5, sets None and enables nothing.
        /// </summary>
        public void ShowBoomBoost(int comboLevel)
        {
            switch (comboLevel)
            {
                case 1:
                    _currBoostType = EffectBoostType.BoomBoostCombo1;
                    break;

                case 2:
                    _currBoostType = EffectBoostType.BoomBoostCombo2;
                    break;

                case 3:
                    _currBoostType = EffectBoostType.BoomBoostCombo3;
                    break;

                case 4:
                    _currBoostType = EffectBoostType.BoomBoostCombo4;
                    break;

                default:
                    _currBoostType = EffectBoostType.None;
                    break;
            }
            if (_currBoostType == EffectBoostType.None)
                return;
            emisision = _effectBoostDic[_currBoostType].emission;
            emisision.enabled = true;
        }

        public void HideBoomBoost()
        {
            if (_currBoostType == EffectBoostType.None)
                return;
            emisision.enabled = false;
        }

        /// <summary>
        /// Flight is along local up, because Translate defaults to self space. A faster zone
        /// multiplies the speed by 1.2, so 10 becomes 12. StopAllCoroutines keeps only one flight
        /// loop running.
        /// </summary>
        public void PlayThrow(bool isFront, float boomSpeed, bool isFasterZone)
        {
            var throwingDir = Vector2.up;
            transform.SetParent(viewTrs, true);
            boomSpeed = isFasterZone ? boomSpeed * 1.2f : boomSpeed;
            _trailRenderer.time = 0.3f;
            _trailRenderer.gameObject.SetActive(true);
            StopAllCoroutines();
            StartCoroutine(ThrowingProsses(throwingDir, boomSpeed, isFront));
        }

        /// <summary>
        /// Each frame the boom moves by speed times deltaTime and the graphic turns rotPower
        /// degrees per second about Z. The spin is positive for a front throw and negative
        /// otherwise. The loop ends once isExploded is true.
        /// </summary>
        private IEnumerator ThrowingProsses(Vector2 throwingDir, float boomSpeed, bool isFront)
        {
            var boomVector = throwingDir * boomSpeed;
            while (!isExploded)
            {
                transform.Translate(boomVector * Time.deltaTime);
                graphicTrs.Rotate(new Vector3(0f, 0f, (isFront ? 1 : -1) * rotPower * Time.deltaTime));
                yield return null;
            }
        }

        public void ReleaseBoom()
        {
            isInit = false;
            StopAllCoroutines();
            HideBoomBoost();
            _trailRenderer.time = 0f;
            _trailRenderer.gameObject.SetActive(false);
            OnSucessZoneAction = null;
            OnDestoryZoneAction = null;
            OnWallAction = null;
            graphicTrs.gameObject.SetActive(false);
        }

        /// <summary>
        /// A collision is ignored if the boom is not live, if it hit another Boom, or if it has
        /// already exploded. While the wall stage animates, even a hole hit counts as a wall
        /// explosion and the boom returns itself to the pool.
        /// </summary>
        private void OnCollisionEnter2D(Collision2D other)
        {
            if (!isInit)
                return;
            var otherCompoennet = other.collider;
            if (otherCompoennet.CompareTag("Boom"))
                return;
            if (isExploded)
                return;

            Debug.Log("ONTRIGGER: " + otherCompoennet.tag);
            if (otherCompoennet.CompareTag("Hole"))
            {
                if (Singleton<WallStageController>.Instance.IsAnimating)
                {
                    WallTriggered(true);
                    return;
                }
                Singleton<SoundManager>.Instance.PlayEffect(EffectSound.HoleHit);
                var wall = otherCompoennet.GetComponent<Wall>();
                // The wall is told about the hole only during play, but the boom explodes either
                // way.
                if (Singleton<IngameController>.Instance.isPlayingGame)
                    wall.OnTriggerdHole();
                HoleTriggered();
            }
            else if (otherCompoennet.CompareTag("Wall"))
            {
                if (Singleton<WallStageController>.Instance.IsAnimating)
                {
                    WallTriggered(true);
                    return;
                }
                // The 0.05 second delay lets a hole hit arriving in that window set isExploded
                // first, so the delayed wall check then does nothing.
                Invoke("WallTriggeredDelayed", 0.05f);
            }
        }

        /// <summary>
        /// After the combo-scaled particle fires, a boom outside play goes straight back to the
        /// factory. During play, the success callback receives it instead.
        /// </summary>
        private void HoleTriggered()
        {
            isExploded = true;
            Singleton<ComboController>.Instance.FireParticleWithCombo(transform.position);
            StopAllCoroutines();
            if (!Singleton<IngameController>.Instance.isPlayingGame)
            {
                Singleton<BoomFactory>.Instance.PushBoom(this);
                return;
            }
            OnSucessZoneAction?.Invoke(this);
        }

        private void WallTriggeredDelayed()
        {
            if (isExploded)
                return;
            WallTriggered();
        }

        /// <summary>
        /// During stage animation the boom pushes itself back to the pool. Otherwise OnWallAction
        /// takes it.
        /// </summary>
        private void WallTriggered(bool isBoomDuringAnimation = false)
        {
            isExploded = true;
            Singleton<SoundManager>.Instance.PlayEffect(EffectSound.HoleHit);
            Singleton<EffectManager>.Instance.FireParticle(EffectType.ExplodeBoom, transform.position);
            StopAllCoroutines();
            if (isBoomDuringAnimation)
            {
                Singleton<BoomFactory>.Instance.PushBoom(this);
                return;
            }
            OnWallAction?.Invoke(this);
        }
    }
}

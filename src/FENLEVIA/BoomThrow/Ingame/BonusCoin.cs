/*
 * Coin bonus that adds the configured coin value to the run total and to the saved profile. When
 * destroyed it plays a destroy animation and shows a +1 phrase, and in DestroyBonusEnd it returns
 * itself to the coin pool.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using FENLEVIA.BoomThrow.Data;
using FENLEVIA.BoomThrow.Extensions;

namespace FENLEVIA.BoomThrow.Ingame
{
    public class BonusCoin : Bonus, MPPreInit
    {
        [SerializeField]
        private Animator _destroyAnimator;

        [SerializeField]
        private SpriteRenderer _spriteRenderer;

        [SerializeField]
        private SpriteRenderer _bonusLineRenderer;


        public void PreInit()
        {
            // The animator stays disabled until DestroyBonus enables it, so it is off while the
            // coin is idle.
            _destroyAnimator.enabled = false;
        }

        public override void ApplyBonus(HoleBonusDictionary holeBonusDictionary)
        {
            Debug.Log("GET COIN!!!");
            var bonus = holeBonusDictionary[BonusType.Coin].bonusValue;
            IngameController.Instance.currGetCoins += bonus;
            // The profile's coin total is saved as soon as the bonus is applied.
            GameDataManager.Instance.userInfo.coin += bonus;
            GameDataManager.Instance.userInfo.SaveData("coin");
        }

        public override void DestroyBonus()
        {
            Debug.Log("DEStory COIN!!");
            base.DestroyBonus();

            Debug.Log("ORI :" + transform.position);
            // The phrase is placed at the world position multiplied by 100.
            PhraseController.Instance.ShowPhrase(PhraseType.Plus, "+1", transform.position * 100);
            _destroyAnimator.enabled = true;
            _destroyAnimator.Play("BonusDestroy", -1, 0);
        }

        public override void DestroyBonusEnd()
        {
            base.DestroyBonusEnd();

            // Clears the line sprite, disables the animator and restores white color, so the
            // pooled coin is reset for its next ShowBonus.
            _bonusLineRenderer.sprite = null;
            _destroyAnimator.enabled = false;
            _spriteRenderer.color = Color.white;
            BonusController.Instance.PushBonus(BonusType.Coin, this);
        }
    }
}

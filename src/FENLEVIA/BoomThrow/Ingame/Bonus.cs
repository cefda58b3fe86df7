/*
 * Defines the two bonus kinds and the base for bonus objects. ShowBonus plays the creation effect
 * at the spawn point and clears the destroy flag, and subclasses apply their own reward.
 * IsPlayingDestroyAnimating is true between DestroyBonus and DestroyBonusEnd, so
 * BonusController.ClearAllBonus leaves animating bonuses alone.
 */
using UnityEngine;
using FENLEVIA.Util;
using FENLEVIA.BoomThrow.Data;
using FENLEVIA.BoomThrow.Effect;

namespace FENLEVIA.BoomThrow.Ingame
{
    public enum BonusType
    {
        Coin = 0,
        Heart = 1,
    }

    public abstract class Bonus : MonoBehaviour
    {
        public bool IsPlayingDestroyAnimating { get; protected set; }



        public virtual void ShowBonus(Vector2 spawnPos)
        {
            IsPlayingDestroyAnimating = false;
            EffectManager.Instance.FireParticle(EffectType.BonusCreate, spawnPos);
        }


        public abstract void ApplyBonus(HoleBonusDictionary holeBonusDictionary);

        public virtual void DestroyBonus()
        {
            IsPlayingDestroyAnimating = true;
        }

        public virtual void DestroyBonusEnd()
        {
            IsPlayingDestroyAnimating = false;
        }
    }
}

/*
 * Defines a bonus that adds one to the in-game motor's LifeCount when applied.
 */
using UnityEngine;

namespace FENLEVIA.BoomThrow.Ingame
{
    public class BonusScore : Bonus
    {
        public override void ApplyBonus(HoleBonusDictionary holeBonusDictionary)
        {
            var motor = Util.Singleton<IngameController>.Instance._motor;
            motor.LifeCount++;
            Debug.Log("GET SCORE!!!");
        }

        /// <summary>
        /// When destroyed, the bonus is returned to the BonusController pool under the Heart type.
        /// </summary>
        public override void DestroyBonus()
        {
            Util.Singleton<BonusController>.Instance.PushBonus(BonusType.Heart, this);
        }
    }
}

/*
 * Heart bonus that adds one life to the ingame motor when applied, and returns itself to the heart
 * pool as soon as DestroyBonus is called, with no animation.
 */
using FENLEVIA.BoomThrow.Data;
using UnityEngine;

namespace FENLEVIA.BoomThrow.Ingame
{
    public class BonusHeart : Bonus
    {
        public override void ApplyBonus(HoleBonusDictionary holeBonusDictionary)
        {
            var motor = IngameController.Instance._motor;
            motor.LifeCount++;
            Debug.Log("GET HEART!!!");
        }

        public override void DestroyBonus()
        {
            BonusController.Instance.PushBonus(BonusType.Heart, this);
        }
    }
}

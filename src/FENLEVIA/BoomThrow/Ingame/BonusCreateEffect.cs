/*
 * Holds a particle effect whose PlayEffect override is empty and does not call the base
 * implementation.
 */
using DG.Tweening;
using FENLEVIA.BoomThrow.Effect;
using FENLEVIA.BoomThrow.Extensions;
using FENLEVIA.BoomThrow.Skin;
using UnityEngine;

namespace FENLEVIA.BoomThrow.Ingame
{
    public class BonusCreateEffect : ParticleEffect
    {
        public override void PlayEffect(Vector2 spawnPos)
        {
        }
    }
}

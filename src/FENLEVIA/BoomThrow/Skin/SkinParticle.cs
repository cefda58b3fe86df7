/*
 * Skins a particle system by setting the main module's start color at once. changeTime is ignored,
 * and only particles emitted afterwards take the new color.
 */
using UnityEngine;

namespace FENLEVIA.BoomThrow.Skin
{
    using DG.Tweening;

    [RequireComponent(typeof(ParticleSystem))]
    public class SkinParticle : SkinObject
    {
        private ParticleSystem.MainModule _mainModule;

        public override void InitSkinObject()
        {
            _mainModule = GetComponent<ParticleSystem>().main;
        }

        public override void TweenColor(Color[] endColors, float changeTime)
        {
            _mainModule.startColor = endColors[0];
        }
    }
}

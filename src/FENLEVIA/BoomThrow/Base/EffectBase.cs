/*
 * Base for effects: PlayEffect moves the object to the spawn point, with z set to 0, and
 * subclasses report their duration through GetEffectingTime.
 */
using UnityEngine;

namespace FENLEVIA.BoomThrow.Base
{
    public abstract class EffectBase : MonoBehaviour
    {
        public int effectCount;
        
        public virtual void PlayEffect(Vector2 spawnPos)
        {
            transform.position = spawnPos;
        }

        public abstract float GetEffectingTime();
    }
}

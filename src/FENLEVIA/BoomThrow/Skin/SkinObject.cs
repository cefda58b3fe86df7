/*
 * Base class for anything recolored by skins. Each instance lets the subclass cache its component
 * in InitSkinObject, then registers once with SkinManager, either from Awake or earlier through
 * PreInit.
 */
using UnityEngine;

namespace FENLEVIA.BoomThrow.Skin
{
    using FENLEVIA.Util;

    public enum SkinType
    {
        Background = 0,
        Slider,
        InGame,
        UIBg,
        Item,
        ContinueUI,
        Motor
    }

    public abstract class SkinObject : MonoBehaviour
    {
        public FENLEVIA.SkinType skinType;

        private bool isAdded = false;

        public abstract void InitSkinObject();

        public abstract void TweenColor(Color[] endColors, float changeTime);

        private void Awake()
        {
            if (isAdded)
            {
                return;
            }

            isAdded = true;
            InitSkinObject();
            Singleton<SkinManager>.Instance.AddSkinObject(this);
        }

        /// <summary>
        /// Lets callers register an object before its Awake runs, such as one on an inactive
        /// GameObject; isAdded stops Awake from registering it a second time.
        /// </summary>
        public void PreInit()
        {
            if (isAdded)
            {
                return;
            }

            isAdded = true;
            InitSkinObject();
            Singleton<SkinManager>.Instance.AddSkinObject(this);
        }

        /// <summary>
        /// Uses activeSelf, so an object whose parent is inactive still counts as active.
        /// </summary>
        public virtual bool IsActive()
        {
            return gameObject.activeSelf;
        }
    }
}

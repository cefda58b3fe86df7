/*
 * Keeps the current skin index and pushes that skin's colors and sprites to every registered
 * SkinObject and to one motor body/stick renderer pair. Skin objects and the motor can register
 * before or after InitSkinManager. Objects already registered are colored by its first SetSkin
 * call, and later ones are colored instantly when they register. Every skin change, whether by
 * index, next or default, goes through SetSkin, which tweens all registered objects over
 * changeTime.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FENLEVIA.BoomThrow.Skin
{
    using FENLEVIA.Util;

    public class SkinManager : Singleton<SkinManager>
    {
        /// <summary>
        /// Loaded from the GameSkinData asset in InitSkinManager; the getters and SetSkin index
        /// into it, so they need initialization first.
        /// </summary>
        private GameSkin[] _gameSkins;

        private List<SkinObject> _gameSkinObjects = new List<SkinObject>();

        private int _currSkinIdx = 0;

        private SpriteRenderer _bodyRenderer = null;
        private SpriteRenderer _stickRenderer = null;

        private bool isInit = false;

        public void InitSkinManager()
        {
            _gameSkins = SdbInstance<GameSkinData>.Get().gameSkins;

            _currSkinIdx = 0;
            SetSkin(_currSkinIdx, 0.2f);

            isInit = true;
        }

        public Color GetCurrSkinColor(FENLEVIA.SkinType skinType)
        {
            return _gameSkins[_currSkinIdx].skinDic[skinType];
        }

        public Sprite GetCurrSkinBoomExplodeSprite()
        {
            return _gameSkins[_currSkinIdx].boomExplodeSprite;
        }

        public void AddSkinObject(SkinObject skinObject)
        {
            _gameSkinObjects.Add(skinObject);

            // Before initialization there is no skin data, so the object is only queued and
            // receives its color when InitSkinManager calls SetSkin.
            if(isInit)
            {
                GameSkin currGameSkin = _gameSkins[_currSkinIdx];
                SkinDicionary currSkinDic = currGameSkin.skinDic;
                SetToSkinObject(skinObject, currGameSkin, currSkinDic, 0.0f);
            }
        }

        /// <summary>
        /// Only one pair is kept; a later call replaces the earlier renderers.
        /// </summary>
        public void AddMotorObject(SpriteRenderer body, SpriteRenderer stick)
        {
            _bodyRenderer = body;
            _stickRenderer = stick;

            if(isInit)
            {
                GameSkin currGameSkin = _gameSkins[_currSkinIdx];
                _bodyRenderer.sprite = currGameSkin.motorBodySprite;
                _stickRenderer.sprite = currGameSkin.motorStickSprite;
            }
        }

        /// <summary>
        /// idx must be a valid index into _gameSkins. All registered objects are updated first,
        /// then the motor sprites, but the sprites change only if both renderers were supplied.
        /// </summary>
        public void SetSkin(int idx, float changeTime = 0.2f)
        {
            _currSkinIdx = idx;

            GameSkin currGameSkin = _gameSkins[idx];
            SkinDicionary currSkinDic = currGameSkin.skinDic;

            foreach (SkinObject gameSkinObject in _gameSkinObjects)
            {
                SetToSkinObject(gameSkinObject, currGameSkin, currSkinDic, changeTime);
            }

            if(_bodyRenderer != null && _stickRenderer != null)
            {
                _bodyRenderer.sprite = currGameSkin.motorBodySprite;
                _stickRenderer.sprite = currGameSkin.motorStickSprite;
            }
        }

        private void SetToSkinObject(SkinObject skinObject, GameSkin currGameSkin, SkinDicionary currSkinDic,
            float changeTime = 0.2f)
        {
            // Background objects receive the top and bottom gradient colors. Every other type gets
            // its dictionary color in slot 0 and leaves slot 1 at the default color.
            Color[] colors = new Color[2];

            switch (skinObject.skinType)
            {
                case FENLEVIA.SkinType.Background:
                    colors[0] = currGameSkin.bgTopColor;
                    colors[1] = currGameSkin.bgBottomColor;
                    break;
                default:
                    colors[0] = currSkinDic[skinObject.skinType];
                    break;
            }

            skinObject.TweenColor(colors, changeTime);
        }

        public void SetNextSkin()
        {
            _currSkinIdx++;

            // Wraps around to the first skin: with three skins, index 2 advances to 3 and resets
            // to 0.
            if(_currSkinIdx == _gameSkins.Length)
            {
                _currSkinIdx = 0;
            }

            SetSkin(_currSkinIdx);
        }
        
        public void SetDefualtSkin(float changeTime = 0.2f)
        {
            _currSkinIdx = 0;
            SetSkin(_currSkinIdx, changeTime);
        }
    }
}

/*
 * Defines the skin list asset that SkinManager loads. Each GameSkin holds a color per skin type,
 * motor and explosion sprites, and background gradient colors that default to white.
 */
using UnityEngine;

namespace FENLEVIA
{
    using BoomThrow.Skin;

    [System.Serializable]
    public class SkinDicionary : SerializableDictionary<SkinType, Color> { }

    [CreateAssetMenu(fileName = "GameSkinData", menuName = "BoomThrow/GameSkinData", order = 1)]
    public class GameSkinData : ScriptableObject
    {
        public GameSkin[] gameSkins;
    }

    [System.Serializable]
    public class GameSkin
    {
        public SkinDicionary skinDic;
        public Sprite motorBodySprite;
        public Sprite motorStickSprite;
        public Sprite boomExplodeSprite;

        public Color bgTopColor = Color.white;
        public Color bgBottomColor = Color.white;
    }
}

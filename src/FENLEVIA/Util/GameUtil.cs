/*
 * Screen helpers plus Easy Save 2 loads that fall back to a default.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FENLEVIA.Util
{
    public static class GameUtil
    {
        public static float GetScaleMatch()
        {
            // Returns 1 for aspect ratios of 9:16 or wider. For example, 1080x1920 gives exactly
            // 0.5625, so 1; 1125x2436 gives about 0.46, so 0.
            return ((float)Screen.width / Screen.height >= 0.5625) ? 1.0f : 0.0f;
        }

        public static T ES2Load<T>(string identifier, T defualtT)
        {
            // When the key is absent, the given default is returned as is and nothing is saved.
            if(ES2.Exists(identifier)) return ES2.Load<T>(identifier);
            return defualtT;
        }

        public static List<T> ES2LoadList<T>(string identifier, List<T> defualtT)
        {
            if(ES2.Exists(identifier)) return ES2.LoadList<T>(identifier);
            return defualtT;
        }

        public static bool IsIphoneX()
        {
            return Screen.width == 1125f && Screen.height == 2436f;
        }
    }
}

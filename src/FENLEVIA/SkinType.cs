/*
 * Eight skin color slots, from theme and background colors to text, hole and phrase colors.
 */
using System;using UnityEngine;

namespace FENLEVIA
{
    public enum SkinType
    {
        ThemeColor,
        DeepThemeColor,
        Background,
        ButtonColor,
        BoxColor,
        TextColor,
        HoleColor,
        PhraseColor
    }
}

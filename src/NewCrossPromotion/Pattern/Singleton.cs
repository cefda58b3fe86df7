/*
 * The cross-promotion package's singleton: the same lookup as the game's own.
 */
using UnityEngine;

namespace NewCrossPromotion.Pattern
{
    public class Singleton<T> : FENLEVIA.Util.Singleton<T> where T : MonoBehaviour
    {
    }
}

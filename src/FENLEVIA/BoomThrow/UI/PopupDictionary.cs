/*
 * A concrete serializable type lets popup-type to popup mappings be filled in the Inspector.
 */
using UnityEngine;

using FENLEVIA.BoomThrow.Base;
using FENLEVIA.Util;

namespace FENLEVIA.BoomThrow.UI
{
    [System.Serializable]
    public class PopupDictionary: SerializableDictionary<PopupType, PopupBase>
    {
    }
}

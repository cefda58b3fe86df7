/*
 * Stores AdMob app and ad unit IDs keyed by RuntimePlatform, so one asset holds separate Android
 * and iOS identifiers for banner, interstitial and rewarded video ads.
 */
using UnityEngine;

namespace FENLEVIA
{
    [System.Serializable]
    public class StringMobileDictionary : SerializableDictionary<RuntimePlatform, string> { }

    [CreateAssetMenu(fileName = "AdMobSetting", menuName = "BoomThrow/AdMobSetting", order = 1)]
    public class AdMobSetting : ScriptableObject
    {
        public StringMobileDictionary appId;
        public StringMobileDictionary bannerId;
        public StringMobileDictionary interId;
        public StringMobileDictionary rewardVideoId;
    }    
}

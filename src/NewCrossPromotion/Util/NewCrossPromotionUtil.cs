/*
 * Builds the storage URLs for the cross-promotion downloads and holds small UI helpers. The region
 * endpoint and the bucket are each chosen by their own switch on Application.systemLanguage, and
 * they are joined into the base URL.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

namespace NewCrossPromotion.Util
{
    public static class NewCrossPromotionUtil
    {
        /// <summary>
        /// The bucket part ends with a slash; for English or an unlisted language the endpoint is
        /// empty, giving host s3.amazonaws.com.
        /// </summary>
        public static string GetCurRegionBaseURL()
        {
            return "https://s3" + GetRegionEndPoint() + ".amazonaws.com/" + GetS3BucketName();
        }

        /// <summary>
        /// An enum in a concatenation gives its member name, so banner_icon yields res/banner_icon/
        /// followed by the app name. It returns empty for a null or empty app name.
        /// </summary>
        public static string GetResourceBaseAppURL(CrossPromoType crossPromoType, string appName)
        {
            if (string.IsNullOrEmpty(appName))
            {
                return String.Empty;
            }

            return GetCurRegionBaseURL() + "res/" + crossPromoType + "/" + appName + "/";
        }
        
        
        
        // Util       
        public static string GetRegionEndPoint()
        {
            switch (Application.systemLanguage)
            {
                case SystemLanguage.Korean:
                    return ".ap-northeast-2";
                case SystemLanguage.Japanese:
                    return "-ap-northeast-1";
                case SystemLanguage.English:
                    return string.Empty;
                case SystemLanguage.Chinese:
                case SystemLanguage.ChineseSimplified:
                    return "-ap-southeast-1";
                default:
                    return string.Empty;
            }
        }

        public static string GetS3BucketName()
        {
            switch (Application.systemLanguage)
            {
                case SystemLanguage.Korean:
                    return "new-example-crosspromotion-kr/";
                case SystemLanguage.Japanese:
                    return "new-example-crosspromotion-jp/";
                case SystemLanguage.English:
                    return "new-example-crosspromotion-us/";
                case SystemLanguage.Chinese:
                case SystemLanguage.ChineseSimplified:
                    return "new-example-crosspromotion-cn/";
                default:
                    return "new-example-crosspromotion-us/";
            }
        }

        /// <summary>
        /// Returns whole seconds since the Unix epoch in UTC, so the query string changes every
        /// second.
        /// </summary>
        public static string GetTimeStamp()
        {
            return "?t=" + (int) (DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds;
        }

        public static Sprite GetBtnCloseSprite()
        {
            return Resources.Load<Sprite>("btn_close");
        }

        /// <summary>
        /// SetNativeSize resizes the Image to the sprite's pixel size, so it must run after the
        /// sprite is assigned.
        /// </summary>
        public static void AttachAndSetNative(Image img, Sprite spr)
        {
            img.sprite = spr;
            img.SetNativeSize();
        }
    }
}

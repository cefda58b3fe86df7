/*
 * What one promoted app's downloads fill in, per ad type. A failed string download leaves an empty
 * string and a failed image null, so a model is done only when every part arrived.
 */
using UnityEngine;

namespace NewCrossPromotion
{
    /// <summary>
    /// Complete only when the picture and all four strings are set; an empty string counts as
    /// missing, just like null.
    /// </summary>
    public class InterModel
    {
        public Sprite content;
        public string appName;
        public string playColorCode;
        public string andLink;
        public string iosLink;

        public bool IsDownDone()
        {
            if (content == null || string.IsNullOrEmpty(appName) || string.IsNullOrEmpty(playColorCode) ||
                string.IsNullOrEmpty(andLink) || string.IsNullOrEmpty(iosLink))
                return false;

            return true;
        }
    }

    /// <summary>
    /// Uses the same rule as InterModel, with a saved video path in place of the picture.
    /// </summary>
    public class VideoModel
    {
        public string videoPath;
        public string appName;
        public string playColorCode;
        public string andLink;
        public string iosLink;

        public bool IsDownDone()
        {
            if (string.IsNullOrEmpty(videoPath) || string.IsNullOrEmpty(appName) ||
                string.IsNullOrEmpty(playColorCode) || string.IsNullOrEmpty(andLink) || string.IsNullOrEmpty(iosLink))
                return false;

            return true;
        }
    }

    /// <summary>
    /// The same as VideoModel, without playColorCode.
    /// </summary>
    public class BannerVideoModel
    {
        public string videoPath;
        public string appName;
        public string andLink;
        public string iosLink;

        public bool IsDownDone()
        {
            if (string.IsNullOrEmpty(videoPath) || string.IsNullOrEmpty(appName) ||
                string.IsNullOrEmpty(andLink) || string.IsNullOrEmpty(iosLink))
                return false;

            return true;
        }
    }

    /// <summary>
    /// Needs both sprites and both links; it holds no app name.
    /// </summary>
    public class BannerModel
    {
        public Sprite appIcon;
        public Sprite bannerBg;
        public string andLink;
        public string iosLink;

        public bool IsDownDone()
        {
            if (appIcon == null || bannerBg == null || string.IsNullOrEmpty(andLink) || string.IsNullOrEmpty(iosLink))
                return false;

            return true;
        }
    }

    /// <summary>
    /// Here the check is named IsAllDownloadDone rather than IsDownDone, as in the other models; it
    /// needs the icon, the name and both links.
    /// </summary>
    public class BannerIconModel
    {
        public Sprite appIcon;
        public string appName;
        public string andLink;
        public string iosLink;

        public bool IsAllDownloadDone()
        {
            if (appIcon == null || string.IsNullOrEmpty(appName) || string.IsNullOrEmpty(andLink) ||
                string.IsNullOrEmpty(iosLink))
                return false;

            return true;
        }
    }
}

/*
 * Fetches cross-promotion assets over HTTP from per-language S3 buckets and binds them to banner
 * and interstitial views. InitCrossPromotionMgr runs the fetches in a fixed order: banner icons,
 * then the interstitial, then the banner. For each ad type it first reads a list of app folders
 * and picks one or more. It then downloads each folder's images and a two-line link file into a
 * model. Every download writes into the shared curDownloadString or curDownloadSprite fields,
 * which the caller reads right after yielding, so downloads must run one at a time. A model is
 * kept only if every part arrived; otherwise a banner falls back to bundled defaults for the
 * current language.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FENLEVIA.Util;
using UnityEngine;

namespace GarmeRen
{
    public class IntersitialModel
    {
        public Sprite btn_close;
        public Sprite content;
        public Sprite btn_play;
        public string andLink;
        public string iosLink;

        /// <summary>
        /// Requires all five fields; a link file with fewer than two lines leaves both links null,
        /// so the model is rejected.
        /// </summary>
        public bool IsAllDownloadDone()
        {
            if (btn_play == null || btn_close == null || content == null || andLink == null ||
                iosLink == null)
                return false;
            return true;
        }
    }

    public class CrossPromotionManager_new : Singleton<CrossPromotionManager_new>
    {
        /// <summary>
        /// Each name's part before the '.' picks the switch case in DownloadBannerRes and forms the
        /// Resources path in GetDefaultBanner, which reads these three entries by index.
        /// </summary>
        private string[] bannerResources = new string[]
        {
            "app_icon.png",
            "banner_bg.png",
            "app_link.txt"
        };

        private string[] intersitialRes = new string[]
        {
            "btn_close.png",
            "btn_play.png",
            "content.png",
            "app_link.txt"
        };

        private string[] bannerIconRes = new string[]
        {
            "app_icon.png", "app_link.txt", "app_name.txt"
        };

        /// <summary>
        /// Parsed from the bannericon folder's app_count.txt; falls back to 3 if that file fails or
        /// isn't an integer, and is later clamped to the number of listed folders.
        /// </summary>
        public int iconBannerDownCount;

        /// <summary>
        /// Set false at the start of InitCrossPromotionMgr and true once the interstitial step
        /// finishes, even if that step produced no model; WaitforShowIntersitial polls it.
        /// </summary>
        public bool interDownloadDone { get; private set; }
        public bool bannerDownloadDone { get; private set; }

        public string bucketBaseName = "promoassetsexample";
        public string categoryKR = "general";
        public string categoryJP = "general";
        public string categoryUS = "general";
        public string categoryZH = "general";
        public string categoryTZH = "general";

        private List<string> curCountryBannerList = new List<string>();
        private List<string> curCountryInterList = new List<string>();
        private List<string> curCountryBannerIconList = new List<string>();
        /// <summary>
        /// Filled by DownalodBannerIconRes and passed to OnDownalodDoneBannerIconAction; the
        /// manager only appends to it and never clears it.
        /// </summary>
        private List<BannerIconModel> _bannerIconModelList = new List<BannerIconModel>();

        public CrossBanner crossBanner;
        public CrossIntersitial crossIntersitial;

        private Sprite curDownloadSprite;
        private string curDownloadString;

        /// <summary>
        /// Hold the last complete models; a failed later download leaves the previous one in place,
        /// and Release sets both to null.
        /// </summary>
        private BannerModel downDoneBannerModel;
        private IntersitialModel downDoneIntersitialModel;
        /// <summary>
        /// Reset by WaitforShowIntersitial when it starts, so CancelIntersitial only suppresses a
        /// show if it's called after that wait has begun.
        /// </summary>
        private bool isCanceledInter;

        public Action<List<BannerIconModel>> OnDownalodDoneBannerIconAction;

        private string GetCurRegionBaseURL(MpAdType adType)
        {
            return "https://s3" + GetRegionEndPoint() + ".amazonaws.com/" + S3BucketNameAndCategory + adType + "/";
        }
        private string GetRegionEndPoint()
        {
            switch (Application.systemLanguage)
            {
                case SystemLanguage.Korean:
                    return ".ap-northeast-2";
                case SystemLanguage.Japanese:
                    return "-ap-northeast-1";
                case SystemLanguage.English:
                    return "-us-west-1";
                case SystemLanguage.ChineseSimplified:
                case SystemLanguage.ChineseTraditional:
                    return "-ap-southeast-1";
                default:
                    return "-us-west-1";
            }
        }

        /// <summary>
        /// Languages with no case share the English bucket and category, matching
        /// GetRegionEndPoint's default region.
        /// </summary>
        private string S3BucketNameAndCategory
        {
            get
            {
                switch (Application.systemLanguage)
                {
                    case SystemLanguage.Korean:
                        return bucketBaseName + "-kr-v3/" + categoryKR + "/";
                    case SystemLanguage.Japanese:
                        return bucketBaseName + "-jp-v3/" + categoryJP + "/";
                    case SystemLanguage.English:
                        return bucketBaseName + "-us-v2/" + categoryUS + "/";
                    case SystemLanguage.ChineseSimplified:
                        return bucketBaseName + "-zh/" + categoryZH + "/";
                    case SystemLanguage.ChineseTraditional:
                        return bucketBaseName + "-tzh/" + categoryTZH + "/";
                    default:
                        return bucketBaseName + "-us-v2/" + categoryUS + "/";
                }
            }
        }

        /// <summary>
        /// Keeps the object that is the singleton's Instance alive across scene loads and destroys
        /// any other copy.
        /// </summary>
        private void Awake()
        {
            if (Singleton<CrossPromotionManager_new>.Instance != this)
                Destroy(gameObject);
            else
                DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// Returns at once only if both earlier downloads finished. The interstitial is attached
        /// before the banner download starts, so a waiting interstitial isn't held up by banner
        /// assets. An explicit view argument takes precedence over the stored field.
        /// </summary>
        public IEnumerator InitCrossPromotionMgr(bool attachNow, bool isShowInterNow = false,
            CrossBanner banner = null, CrossIntersitial inter = null)
        {
            if (interDownloadDone && bannerDownloadDone)
                yield break;

            interDownloadDone = false;
            bannerDownloadDone = false;

            yield return DownloadBannerIcon();
            yield return DownloadIntersitial();
            interDownloadDone = true;

            Debug.Log("DOWN DONNE:");

            if (attachNow)
            {
                if (inter != null)
                {
                    SetNewIntersitial(inter, isShowInterNow);
                }
                else if (crossIntersitial != null)
                {
                    SetNewIntersitial(crossIntersitial, isShowInterNow);
                }
            }

            yield return DownloadBanner();
            if (attachNow)
            {
                if (banner != null)
                    SetNewBanner(banner);
                else if (crossBanner != null)
                    SetNewBanner(crossBanner);
            }

            bannerDownloadDone = true;
        }

        /// <summary>
        /// Drops references to the views and models first so UnloadUnusedAssets can free textures
        /// that nothing else still references.
        /// </summary>
        public void Release()
        {
            crossIntersitial = null;
            crossBanner = null;
            downDoneIntersitialModel = null;
            downDoneBannerModel = null;
            Resources.UnloadUnusedAssets();
        }

        public void SetNewIntersitial(CrossIntersitial newCrossInter, bool isShowNow = false)
        {
            crossIntersitial = newCrossInter;

            Debug.Log("HAHAHAHAH : " + downDoneIntersitialModel);
            if (downDoneIntersitialModel != null)
            {
                // Binds only a complete downloaded model; otherwise the view is stored and left
                // unbound.
                crossIntersitial.BindResources(downDoneIntersitialModel, isShowNow);
            }
        }

        public void SetNewBanner(CrossBanner newCrossBanner)
        {
            crossBanner = newCrossBanner;

            if (downDoneBannerModel != null)
            {
                crossBanner.BindResources(downDoneBannerModel);
            }

            else
                crossBanner.BindResources(GetDefaultBanner(GetCountryByCurr()));
        }

        public IEnumerator WaitforShowIntersitial()
        {
            isCanceledInter = false;
            // Waits a frame at a time until the interstitial step of InitCrossPromotionMgr
            // finishes; if that coroutine never runs, this wait never ends.
            while (!interDownloadDone)
            {
                yield return null;
            }

            if (crossIntersitial != null && !isCanceledInter)
                crossIntersitial.ShowIntersitial();
        }

        public void CancelIntersitial()
        {
            isCanceledInter = true;

            // Also closes a view that is already showing, besides stopping a pending show.
            if (crossIntersitial != null)
                crossIntersitial.OnPressedCloseButton();
        }

        private IEnumerator DownloadIntersitial()
        {
            yield return GetDownloadLink(GetAppNameTxtPath(MpAdType.interstitial), MpAdType.interstitial);

            // An empty folder list means the list download failed or named only this app, so no
            // assets are fetched.
            if (curCountryInterList.Count == 0)
                yield break;

            yield return DownloadIntersitialRes();
        }

        private IEnumerator DownloadBanner()
        {
            yield return GetDownloadLink(GetAppNameTxtPath(MpAdType.banner), MpAdType.banner);

            if (curCountryBannerList.Count == 0)
                yield break;

            yield return DownloadBannerRes();

            yield return null;
        }

        private IEnumerator DownloadBannerIcon()
        {
            yield return GetDownloadLink(GetAppNameTxtPath(MpAdType.bannericon), MpAdType.bannericon);
            // Reads the shared string only after both downloads; the count file's result
            // overwrites the folder list's text, which GetDownloadLink has already parsed.
            yield return DownloadString(GetAppCountTxtPath(MpAdType.bannericon));

            if (!int.TryParse(curDownloadString, out iconBannerDownCount))
            {
                Debug.Log("FAIL>>>>.");
                iconBannerDownCount = 3;
            }

            Debug.Log($"dddd: {iconBannerDownCount}, : {curDownloadString}");

            if (curCountryBannerIconList.Count == 0)
                yield break;

            // The completion callback fires only when at least one folder was listed, but then
            // fires even if individual icon downloads failed.
            yield return DownalodBannerIconRes(iconBannerDownCount);

            if (OnDownalodDoneBannerIconAction != null)
                OnDownalodDoneBannerIconAction(_bannerIconModelList);
        }

        /// <summary>
        /// Clears the list for this ad type before downloading, so a failed download leaves it
        /// empty rather than stale.
        /// </summary>
        private IEnumerator GetDownloadLink(string downloadLink, MpAdType mpAdType)
        {
            switch (mpAdType)
            {
                case MpAdType.banner:
                    curCountryBannerList.Clear();
                    break;
                case MpAdType.interstitial:
                    curCountryInterList.Clear();
                    break;
                case MpAdType.bannericon:
                    curCountryBannerIconList.Clear();
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(mpAdType), mpAdType, null);
            }

            yield return DownloadString(downloadLink);

            if (curDownloadString != null)
            {
                // Splitting on both CR and LF with empty entries removed accepts either line
                // ending, e.g. "AppA\r\nAppB\n" gives "AppA/" and "AppB/".
                var strArr = curDownloadString.Split(new[] {'\r', '\n'}, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < strArr.Length; i++)
                {
                    // Lines equal to the running app's product name are skipped, so an app never
                    // promotes itself.
                    if (strArr[i] == Application.productName) continue;

                    switch (mpAdType)
                    {
                        case MpAdType.banner:
                            curCountryBannerList.Add(strArr[i] + "/");
                            break;
                        case MpAdType.interstitial:
                            curCountryInterList.Add(strArr[i] + "/");
                            break;
                        case MpAdType.bannericon:
                            curCountryBannerIconList.Add(strArr[i] + "/");
                            break;
                        default:
                            throw new ArgumentOutOfRangeException(nameof(mpAdType), mpAdType, null);
                    }
                }
            }
        }

        private IEnumerator DownloadIntersitialRes()
        {
            // Random.Range with integers excludes the upper bound, so any listed folder can be
            // picked; DownloadIntersitial has already ensured the list isn't empty.
            string randAppPath = curCountryInterList[UnityEngine.Random.Range(0, curCountryInterList.Count)];
            string curAppUrl = GetCurRegionBaseURL(MpAdType.interstitial) + randAppPath;
            IntersitialModel newInterModel = new IntersitialModel();

            for (int i = 0; i < intersitialRes.Length; ++i)
            {
                string downloadLink = curAppUrl + intersitialRes[i];
                var interSplit = intersitialRes[i].Split('.');
                Debug.Log("[CP] DownloadLink: " + downloadLink);
                if (interSplit.Length < 2)
                {
                    // Every resource name needs an extension because the part before the '.' picks
                    // the switch case.
                    throw new UnityException("Add '.' and png or txt...");
                }

                switch (interSplit[0])
                {
                    case "btn_close":
                        // The close button comes from bundled Resources instead of the server.
                        newInterModel.btn_close = GetBtnCloseSprite();
                        break;
                    case "btn_play":
                        yield return DownloadImage(downloadLink);
                        newInterModel.btn_play = curDownloadSprite;
                        break;
                    case "content":
                        yield return DownloadImage(downloadLink);
                        newInterModel.content = curDownloadSprite;
                        break;
                    case "app_link":
                        yield return DownloadString(downloadLink);
                        // The first line is the Android link and the second the iOS link; a failed
                        // download becomes an empty string, giving one line and leaving both links
                        // null.
                        var split = (curDownloadString ?? string.Empty).Split('\n');
                        if (split.Length >= 2)
                        {
                            newInterModel.andLink = split[0];
                            newInterModel.iosLink = split[1];
                        }

                        break;
                }
            }

            // A model missing any part is dropped and the earlier stored one, if any, is kept.
            if (newInterModel.IsAllDownloadDone())
                downDoneIntersitialModel = newInterModel;
        }

        private IEnumerator DownloadBannerRes()
        {
            string randAppPath = curCountryBannerList[UnityEngine.Random.Range(0, curCountryBannerList.Count)];
            string curAppUrl = GetCurRegionBaseURL(MpAdType.banner) + randAppPath;
            BannerModel newBannerModel = new BannerModel();

            for (int i = 0; i < bannerResources.Length; ++i)
            {
                string downloadLink = curAppUrl + bannerResources[i];
                var bannerSplit = bannerResources[i].Split('.');
                if (bannerSplit.Length < 2)
                    throw new UnityException("Add '.' and png or txt...");

                switch (bannerSplit[0])
                {
                    case "app_icon":
                        yield return DownloadImage(downloadLink);
                        newBannerModel.appIcon = curDownloadSprite;
                        break;
                    case "banner_bg":
                        yield return DownloadImage(downloadLink);
                        newBannerModel.bannerBG = curDownloadSprite;
                        break;
                    case "app_link":
                        yield return DownloadString(downloadLink);
                        var split = (curDownloadString ?? string.Empty).Split('\n');
                        if (split.Length >= 2)
                        {
                            newBannerModel.andLink = split[0];
                            newBannerModel.iosLink = split[1];
                        }

                        break;
                }
            }

            if (newBannerModel.IsAllDownloadDone())
                downDoneBannerModel = newBannerModel;
        }

        private IEnumerator DownalodBannerIconRes(int count)
        {
            int maxCount = curCountryBannerIconList.Count;
            // Clamps the requested count to the listed folders, e.g. a count of 3 with two folders
            // downloads two; a negative count downloads none.
            count = Mathf.Clamp(count, 0, maxCount);
            Debug.Log($"Count: {count}");
            // Takes the first folders in list order, unlike the banner and interstitial steps,
            // which pick one at random.
            for (int i = 0; i < count; i++)
            {
                BannerIconModel newBannerIconModel = new BannerIconModel();
                string curAppUrl = GetCurRegionBaseURL(MpAdType.bannericon) + curCountryBannerIconList[i];
                // Defaults the name to the folder name, e.g. "AppA/" gives "AppA"; app_name.txt
                // later overwrites it, with null if that download fails.
                newBannerIconModel.appName = curCountryBannerIconList[i].Split('/')[0];
                for (int k = 0; k < bannerIconRes.Length; ++k)
                {
                    string downloadLink = curAppUrl + bannerIconRes[k];
                    Debug.Log("DOWN LINK : " + downloadLink);
                    var bannerSplit = bannerIconRes[k].Split('.');
                    if (bannerSplit.Length < 2)
                        throw new UnityException("Add '.' and png or txt...");

                    switch (bannerSplit[0])
                    {
                        case "app_icon":
                            yield return DownloadImage(downloadLink);
                            newBannerIconModel.appIcon = curDownloadSprite;
                            break;
                        case "app_name":
                            yield return DownloadString(downloadLink);
                            newBannerIconModel.appName = curDownloadString;
                            break;

                        case "app_link":
                            yield return DownloadString(downloadLink);
                            var split = (curDownloadString ?? string.Empty).Split('\n');
                            if (split.Length >= 2)
                            {
                                newBannerIconModel.andLink = split[0];
                                newBannerIconModel.iosLink = split[1];
                            }

                            break;
                    }
                }

                _bannerIconModelList.Add(newBannerIconModel);
            }
        }

        private IEnumerator DownloadString(string downloadLink)
        {
            // Cleared first so a failed request leaves null, which callers treat as no data.
            curDownloadString = null;
            WWW www = new WWW(downloadLink + GetTimeStamp());
            yield return www;

            // An empty body counts as a failure even when no error is reported.
            if (www.bytesDownloaded == 0 || !string.IsNullOrEmpty(www.error))
            {
                Debug.Log("Download Failed...");
                yield break;
            }

            curDownloadString = www.text;
        }

        private IEnumerator DownloadImage(string downloadLink)
        {
            curDownloadSprite = null;
            WWW www = new WWW(downloadLink + GetTimeStamp());
            yield return www;

            if (www.bytesDownloaded == 0 || !string.IsNullOrEmpty(www.error))
            {
                Debug.Log("Download Failed..., link: " + downloadLink);
                yield break;
            }

            // The 2×2 size is a placeholder; the sprite rectangle reads width and height after
            // loading, so it covers the whole downloaded image.
            Texture2D newTexture = new Texture2D(2, 2, TextureFormat.DXT5, false, true);
            newTexture.anisoLevel = 0;
            newTexture.filterMode = FilterMode.Bilinear;
            www.LoadImageIntoTexture(newTexture);
            Rect newRect = new Rect(0, 0, newTexture.width, newTexture.height);
            // The sprite is pivoted at its centre at 100 pixels per unit.
            curDownloadSprite = Sprite.Create(newTexture, newRect, new Vector2(0.5f, 0.5f), 100f);
        }

        private Sprite GetBtnCloseSprite()
        {
            return Resources.Load<Sprite>(
                "GarmeRen/Modules/CrossPromotion/btn_close");
        }

        private BannerModel GetDefaultBanner(string country)
        {
            var newModel = new BannerModel();
            string rootPath = "GarmeRen/Modules/CrossPromotion/DefaultBanner/" + country;
            // Guards the fixed indexes 0 to 2 used below; Resources paths omit extensions, hence
            // the Split('.').
            if (bannerResources.Length > 2)
            {
                newModel.appIcon =
                    Resources.Load<Sprite>(rootPath + bannerResources[0].Split('.')[0]);
                newModel.bannerBG =
                    Resources.Load<Sprite>(
                        rootPath + bannerResources[1].Split('.')[0]);

                var linkTxt = Resources.Load<TextAsset>(
                    rootPath + bannerResources[2].Split('.')[0]).text;

                var linkLines = linkTxt.Split('\n');
                if (linkLines.Length >= 2)
                {
                    newModel.andLink = linkLines[0];
                    newModel.iosLink = linkLines[1];
                }
            }

            return newModel;
        }

        /// <summary>
        /// Returns a folder name with a trailing slash, since GetDefaultBanner appends file names
        /// to it directly.
        /// </summary>
        private string GetCountryByCurr()
        {
            switch (Application.systemLanguage)
            {
                case SystemLanguage.Korean:
                    return "Korean/";
                case SystemLanguage.Japanese:
                    return "Japanese/";
                case SystemLanguage.English:
                    return "English/";
                case SystemLanguage.ChineseSimplified:
                    return "Chinese/";
                case SystemLanguage.ChineseTraditional:
                    return "TChinese/";
                default:
                    return "English/";
            }
        }

        private string GetAppNameTxtPath(MpAdType adType)
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    return GetCurRegionBaseURL(adType) + "app_name_and.txt";
                case RuntimePlatform.IPhonePlayer:
                    return GetCurRegionBaseURL(adType) + "app_name_ios.txt";
                default:
                    return GetCurRegionBaseURL(adType) + "app_name_and.txt";
            }
        }

        /// <summary>
        /// Every platform reads the same count file.
        /// </summary>
        private string GetAppCountTxtPath(MpAdType adType)
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    return GetCurRegionBaseURL(adType) + "app_count.txt";
                case RuntimePlatform.IPhonePlayer:
                    return GetCurRegionBaseURL(adType) + "app_count.txt";
                default:
                    return GetCurRegionBaseURL(adType) + "app_count.txt";
            }
        }

        private string GetTimeStamp()
        {
            // Appends Unix seconds as a query parameter, e.g. "?t=1700000000", so the URL changes
            // each second and an HTTP cache keyed on the URL won't return an older response.
            return "?t=" + (int) (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
        }
    }
}

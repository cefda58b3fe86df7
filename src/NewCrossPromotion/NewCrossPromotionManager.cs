/*
 * Downloads this app's promotion list from the regional storage, sorts the listed apps by ad type,
 * then fetches the assets for each enabled type. Most types use one app picked at random; banner
 * icons use every listed app. For each app it gets an image or video, a name, a play color and
 * store links, and stores them in a model. InitNewCrossPromotionManager runs the types one after
 * another, because every download writes the shared _curDownloadString or _curDownloadSprite
 * fields, which the caller reads straight afterwards. Finished models go to the CrossIntersitial,
 * CrossVideo and BannerVideo views or to the banner callbacks, and views registered later through
 * the Set methods are bound to any model that is already done.
 */
using UnityEngine;
using System.Collections;
using NewCrossPromotion.Util;
using System.Linq;
using System.Collections.Generic;
using NewCrossPromotion.Pattern;


namespace NewCrossPromotion
{
    public class NewCrossPromotionManager : Singleton<NewCrossPromotionManager>
    {     
    
        /// <summary>
        /// Used to find this app's promotion list; if left empty, init fills it with
        /// Application.productName. Lines in the list equal to it are skipped, so the app never
        /// promotes itself.
        /// </summary>
        public string appName;

        //down process 처리
        public bool downInter;
        public bool downVideo;
        public bool downBanner;
        public bool downBannerIcon;
        public bool downBannerVideo;
        /// <summary>
        /// Invoked after the banner-icon pass with the whole list, which is empty if no icon
        /// finished.
        /// </summary>
        public System.Action<List<BannerIconModel>> onDownloadDoneBannerIconAction;
        /// <summary>
        /// Invoked only when the banner model reports IsDownDone after its three fetches.
        /// </summary>
        public System.Action<BannerModel> onDownloadDoneBannerAction;
        
        /// <summary>
        /// Result of the latest DownloadString or DownloadImage, reset to empty or null before each
        /// request, so a failed fetch reads as empty or null. Only one download may be in flight,
        /// and the caller must read this before starting the next.
        /// </summary>
        private string _curDownloadString;
        private Sprite _curDownloadSprite;

        /// <summary>
        /// View that receives the interstitial model; it may be set before or after the download,
        /// and the binding happens on whichever side finishes last.
        /// </summary>
        public CrossIntersitial crossIntersitial;

        public InterModel CurInterModel { get; private set; }
        public VideoModel CurVideoModel { get; private set; }        
        public BannerModel CurBannerModel { get; private set; }
        public BannerVideoModel CurBannerVideoModel { get; private set; }

        public CrossVideo crossVideo;

        //배너아이콘 용 리스트
        public List<BannerIconModel> bannerIconModelList = new List<BannerIconModel>();

        /// <summary>
        /// False from the start of InitNewCrossPromotionManager until its last step; the WaitForSet
        /// methods poll it.
        /// </summary>
        public bool IsDownDone { get; private set; }

        [SerializeField] BannerVideo bannerVideo;
        
        /// <summary>
        /// App names per ad type, filled by DownloadPromoList. Each type needs a key before
        /// parsing, because names are added through the indexer.
        /// </summary>
        Dictionary<CrossPromoType,List<string>> _crossAppDic = new Dictionary<CrossPromoType, List<string>>();
       
       
        private void Awake()
        {
            // Keeps one live instance across scenes: a second copy destroys its own GameObject and
            // returns before DontDestroyOnLoad.
            if (Instance != this)
            {
                Destroy(gameObject); //중복될 시 삭제
                return;
            }
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// Rebuilds the dictionary with an empty list for each of the five types, so a repeated
        /// init starts fresh and every lookup in the init finds its key.
        /// </summary>
        private void InitCrossAppDic()
        {
            _crossAppDic.Clear();
            _crossAppDic.Add(CrossPromoType.inter, new List<string>());
            _crossAppDic.Add(CrossPromoType.banner, new List<string>());
            _crossAppDic.Add(CrossPromoType.banner_icon, new List<string>());
            _crossAppDic.Add(CrossPromoType.video, new List<string>());
            _crossAppDic.Add(CrossPromoType.banner_video, new List<string>());
        }
       
        /// <summary>
        /// The show flags are passed on to the views' BindResources. If a fetch fails inside one
        /// type, it only leaves that model incomplete; the later types still run.
        /// </summary>
        public IEnumerator InitNewCrossPromotionManager(bool interShow = false, bool videoShow = false, bool bannerVideoShow = false)
        {
            IsDownDone = false;
            
            InitCrossAppDic();

            appName = string.IsNullOrEmpty(appName) ? Application.productName : appName; 
            
            // Yielding a nested IEnumerator makes Unity run it to the end before this coroutine
            // continues.
            yield return DownloadPromoList(appName);
            
            Debug.Log("_crossAppDic. COUNT :" + _crossAppDic[CrossPromoType.banner_video].Count);

            // A fresh model replaces any model from a previous pass before its download starts; if
            // the download fails, the incomplete model stays, and the Show methods refuse it
            // through IsDownDone.
            if (downVideo && _crossAppDic[CrossPromoType.video].Count > 0)
            {
                CurVideoModel = new VideoModel();
                yield return PrepareCrossVideo(videoShow);
            }            

            if (downInter && _crossAppDic[CrossPromoType.inter].Count > 0)
            {
                CurInterModel = new InterModel();
                yield return DownloadInter(interShow);
            }

            if ( downBanner && _crossAppDic[CrossPromoType.banner].Count > 0)
            {
                CurBannerModel = new BannerModel();
                yield return DownloadBanner();
            }

            if (downBannerVideo && _crossAppDic[CrossPromoType.banner_video].Count > 0)
            {
                CurBannerVideoModel = new BannerVideoModel();
                yield return PrepareBannerVideo(bannerVideoShow);
            }

            if (downBannerIcon && _crossAppDic[CrossPromoType.banner_icon].Count > 0 )
            {
                // Cleared first, so a repeated init doesn't append a second copy of every icon.
                bannerIconModelList.Clear();
                yield return DownloadBannerIcon();
                onDownloadDoneBannerIconAction?.Invoke(bannerIconModelList);
            }        
            
            Debug.Log("Download Done");
            IsDownDone = true;
        }

        /// <summary>
        /// Does nothing until the interstitial model reports done; crossIntersitial must be set by
        /// then.
        /// </summary>
        public void ShowIntersitial()
        {
            if (CurInterModel == null || !CurInterModel.IsDownDone())
            {
                return;
            }

            crossIntersitial.ShowIntersitial();
        }

        /// <summary>
        /// With waitForDownloadTime 3 at 60 frames per second, it polls for at most about 180
        /// frames, adding Time.deltaTime each frame. The loop ends at once if there is no video
        /// model, and zero or less skips the wait.
        /// </summary>
        public IEnumerator ShowVideo(float waitForDownloadTime = 0)
        {
           if (waitForDownloadTime > 0)
           {
                float waitTime = 0;
                while (CurVideoModel != null
                    && !CurVideoModel.IsDownDone()
                    && waitTime < waitForDownloadTime )
                {
                    waitTime += Time.deltaTime;
                    yield return null;
                }
            } 

           // Checked again because the wait also ends on timeout.
           if (CurVideoModel == null || !CurVideoModel.IsDownDone())
           {
               yield break;
           }
            
           StartCoroutine(crossVideo.PlayVideo());
        }

        

        public void ShowBannerVideo()
        {
            if (CurBannerVideoModel == null || !CurBannerVideoModel.IsDownDone())
            {
                return;
            }

            StartCoroutine(bannerVideo.PlayVideo());
        }

        /// <summary>
        /// For inter, video and banner_video, drops both the view and the model, so a later
        /// download won't bind until a Set method supplies a new view. The banner and banner_icon
        /// cases only reach the unload call.
        /// </summary>
        public void ReleaseAssets(CrossPromoType crossPromoType)
        {
            switch (crossPromoType)
            {
                case CrossPromoType.inter:
                    crossIntersitial = null;
                    CurInterModel = null;
                    break;
                case CrossPromoType.banner:
                    break;
                case CrossPromoType.banner_icon:
                    break;
                case CrossPromoType.video:
                    crossVideo = null;        
                    CurVideoModel = null;
                    break;
                case CrossPromoType.banner_video:
                    bannerVideo = null;
                    CurBannerVideoModel = null;
                    break;
            }
            // Unloads assets that nothing references any more, such as the downloaded textures
            // once their models are dropped.
            Resources.UnloadUnusedAssets();
        }

        #region Download Methods

        #region General Download Method
        
        IEnumerator DownloadPromoList(string myAppName)
        {            
            // The base URL already ends with a slash, so app_list/ follows it directly.
            string downloadUrl = NewCrossPromotionUtil.GetCurRegionBaseURL() + "app_list/" + myAppName + "/promote_list.txt";
            yield return DownloadString(downloadUrl);

            if (string.IsNullOrEmpty(_curDownloadString))
            {
                yield break;
            }

            string promoText = _curDownloadString;
           
            // The list has one entry per line; a header line such as "-inter" starts a section,
            // and the app lines after it belong to that section.
            string[] list = promoText.Split(new[] {'\r', '\n'}, System.StringSplitOptions.RemoveEmptyEntries); 
            
            CrossPromoType curAddPromoType =  CrossPromoType.none;   
            
            for (int i = 0; i < list.Length; i++)
            {
                
                // Any line that starts with a hyphen is treated as a header.
                if (list[i].StartsWith("-"))
                {
                    // Substring(1) drops the leading character, so "-video" parses to
                    // CrossPromoType.video. A header that names no type with a key in _crossAppDic
                    // starts a section whose lines are skipped, as are lines before the first header.
                    CrossPromoType promoEnum;
                    curAddPromoType = System.Enum.TryParse(list[i].Substring(1), out promoEnum) && _crossAppDic.ContainsKey(promoEnum) ? promoEnum : CrossPromoType.none;
                    continue;
                }
                
                
                if (list[i] == appName || !_crossAppDic.ContainsKey(curAddPromoType))
                {
                    continue;
                }
                // For example, "-inter", "GameA", "GameB", "-banner", "GameC" gives inter two
                // names and banner one.
                _crossAppDic[curAddPromoType].Add(list[i]);
                
            }            
        }
        
        #endregion
        
        #region Inter

        IEnumerator DownloadInter(bool interShow)
        {
            List<string> interAppList =  _crossAppDic[CrossPromoType.inter];
            Debug.Log("interAppList: "+interAppList.Count);
            // This type has its own empty-list guard; the other download methods rely on the
            // caller's Count check.
            if (interAppList.Count == 0)
            {
                yield break;
            }

            // Random.Range with ints excludes the upper bound, so with 3 apps the index is 0, 1 or
            // 2.
            string baseAppUrl = NewCrossPromotionUtil.GetResourceBaseAppURL(CrossPromoType.inter,
                interAppList[Random.Range(0, interAppList.Count)]);

            yield return DownloadImage(baseAppUrl + "content.png");
            CurInterModel.content = _curDownloadSprite;
            
            yield return DownloadString(baseAppUrl + "app_name.txt");
            CurInterModel.appName = _curDownloadString;
            
            yield return DownloadString(baseAppUrl + "play_color.txt");
            CurInterModel.playColorCode = _curDownloadString;
            
            yield return DownloadString(baseAppUrl + "app_link.txt");
            // app_link.txt holds two lines, the Android link then the iOS link; any other line
            // count leaves andLink and iosLink unset.
            string[] link = _curDownloadString.Split('\n');
            if (link.Length == 2)
            {
                CurInterModel.andLink = link[0];
                CurInterModel.iosLink = link[1];
            }          
            
            // Binds only when a view is already registered; otherwise SetNewInter binds later.
            if (CurInterModel.IsDownDone() && crossIntersitial != null )
            {
                crossIntersitial.BindResources(CurInterModel, interShow);
            }
        }

        #endregion
        
        #region Video

        /// <summary>
        /// Precondition: the video list is non-empty, which InitNewCrossPromotionManager checks
        /// before calling.
        /// </summary>
        IEnumerator PrepareCrossVideo(bool videoShow)
        {
            List<string> videoAppList =   _crossAppDic[CrossPromoType.video];
            
            string baseAppUrl = NewCrossPromotionUtil.GetResourceBaseAppURL(CrossPromoType.video, videoAppList[Random.Range(0, videoAppList.Count)]);
            
            // The timestamp is appended here by hand, because this request uses WWW directly
            // instead of DownloadString.
            string downloadUrl = baseAppUrl + "content.mp4" + NewCrossPromotionUtil.GetTimeStamp();
            WWW www = new WWW(downloadUrl);
            yield return www;

            // Zero downloaded bytes or an error (whose body is no video) is a failure; the model
            // then keeps no videoPath and the name and link fetches are skipped.
            if (www.bytesDownloaded == 0 || !string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("Download Fail.., link: " + downloadUrl);
                yield break;
            }
            
            // The video is saved under a fixed file name, so each pass overwrites the previous
            // one; the player receives the path, not the bytes.
            System.IO.File.WriteAllBytes(Application.persistentDataPath + "/crossVideo.mp4", www.bytes);
            CurVideoModel.videoPath = Application.persistentDataPath + "/crossVideo.mp4";

            yield return DownloadString(baseAppUrl + "app_name.txt");
            CurVideoModel.appName = _curDownloadString;
            
            yield return DownloadString(baseAppUrl + "play_color.txt");
            CurVideoModel.playColorCode = _curDownloadString;
            
            yield return DownloadString(baseAppUrl + "app_link.txt");
            string[] link = _curDownloadString.Split('\n');
            if (link.Length == 2)
            {
                CurVideoModel.andLink = link[0];
                CurVideoModel.iosLink = link[1];
            }
            
            if (CurVideoModel.IsDownDone() && crossVideo != null)
            {
                crossVideo.BindResources(CurVideoModel, videoShow);
            }
        }
        #endregion
        
        #region Banner

        /// <summary>
        /// Fetches the icon, the background and the links for one random banner app, then hands the
        /// model to onDownloadDoneBannerAction.
        /// </summary>
        IEnumerator DownloadBanner()
        {
            List<string> bannerAppList = _crossAppDic[CrossPromoType.banner];
            string baseAppUrl = NewCrossPromotionUtil.GetResourceBaseAppURL(CrossPromoType.banner,
                bannerAppList[Random.Range(0, bannerAppList.Count)]);
            
            
            yield return DownloadImage(baseAppUrl + "app_icon.png");
            CurBannerModel.appIcon = _curDownloadSprite;
            
            yield return DownloadImage(baseAppUrl + "banner_bg.png");
            CurBannerModel.bannerBg = _curDownloadSprite;
            
            yield return DownloadString(baseAppUrl + "app_link.txt");
            string[] link = _curDownloadString.Split('\n');
            if (link.Length == 2)
            {
                CurBannerModel.andLink = link[0];
                CurBannerModel.iosLink = link[1];
            }
            
            if (CurBannerModel.IsDownDone() && onDownloadDoneBannerAction != null)
            {
                onDownloadDoneBannerAction.Invoke(CurBannerModel);
            }
        }
        
        #endregion
        
        #region Banner_VIDEO

        /// <summary>
        /// Works like PrepareCrossVideo, but writes bannerVideo.mp4 and fetches no play color.
        /// </summary>
        IEnumerator PrepareBannerVideo(bool bannerVideoShow)
        {
            List<string> videoBannerAppList =   _crossAppDic[CrossPromoType.banner_video];
            
            string baseAppUrl = NewCrossPromotionUtil.GetResourceBaseAppURL(CrossPromoType.banner_video, videoBannerAppList[Random.Range(0, videoBannerAppList.Count)]);
            
            string downloadUrl = baseAppUrl + "content.mp4" + NewCrossPromotionUtil.GetTimeStamp();
            WWW www = new WWW(downloadUrl);
            yield return www;
            
            if (www.bytesDownloaded == 0 || !string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("Download Fail.., link: " + downloadUrl);
                yield break;
            }

            System.IO.File.WriteAllBytes(Application.persistentDataPath + "/bannerVideo.mp4", www.bytes);
            CurBannerVideoModel.videoPath = Application.persistentDataPath + "/bannerVideo.mp4";

            yield return DownloadString(baseAppUrl + "app_name.txt");
            CurBannerVideoModel.appName = _curDownloadString;
            
            yield return DownloadString(baseAppUrl + "app_link.txt");
            string[] link = _curDownloadString.Split('\n');
            if (link.Length == 2)
            {
                CurBannerVideoModel.andLink = link[0];
                CurBannerVideoModel.iosLink = link[1];
            }
            
            if (CurBannerVideoModel.IsDownDone() && bannerVideo != null)
            {
                bannerVideo.BindResources(CurBannerVideoModel, bannerVideoShow);
            }
        }
        #endregion

        #region BannerIcon
        /// <summary>
        /// Unlike the other types, fetches every listed app in list order, with three requests
        /// each.
        /// </summary>
        IEnumerator DownloadBannerIcon() //바 아이콘 다운 함수
        {
            List<string> bannerIconAppList = _crossAppDic[CrossPromoType.banner_icon];

            foreach (var bannerIconAppName in bannerIconAppList)
            {
                string baseAppUrl = NewCrossPromotionUtil.GetResourceBaseAppURL(CrossPromoType.banner_icon, bannerIconAppName);
                
                BannerIconModel newBannerIconModel = new BannerIconModel();

                yield return DownloadImage(baseAppUrl + "app_icon.png");
                newBannerIconModel.appIcon = _curDownloadSprite;

                yield return DownloadString(baseAppUrl + "app_name.txt");
                newBannerIconModel.appName = _curDownloadString;

                yield return DownloadString(baseAppUrl + "app_link.txt");
                string[] link = _curDownloadString.Split('\n');
                if (link.Length == 2)
                {
                    newBannerIconModel.andLink = link[0];
                    newBannerIconModel.iosLink = link[1];
                }

                // An app is kept only when its model reports IsAllDownloadDone, so one failed
                // fetch drops only that entry.
                if (newBannerIconModel.IsAllDownloadDone())
                {
                    bannerIconModelList.Add(newBannerIconModel);
                }
            }
        }

        #endregion

        IEnumerator DownloadString(string downloadUrl)
        {
            // Cleared before the request, so a failed download leaves an empty string instead of
            // the previous result.
            _curDownloadString = string.Empty;

            // The timestamp goes on the request URL only; the error log shows the bare URL.
            WWW www = new WWW(downloadUrl + NewCrossPromotionUtil.GetTimeStamp());
            yield return www;

            if (www.bytesDownloaded == 0 || !string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("Download Fail.., link: " + downloadUrl);
                yield break;
            }

            _curDownloadString = www.text;
        }

        IEnumerator DownloadImage(string downloadUrl)
        {
            _curDownloadSprite = null;

            WWW www = new WWW(downloadUrl +  NewCrossPromotionUtil.GetTimeStamp());
            yield return www;

            if (www.bytesDownloaded == 0 || !string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("Download Fail.., link: " + downloadUrl);
                yield break;
            }

            Texture2D texture = new Texture2D(2, 2, TextureFormat.DXT5, false, true);
            texture.anisoLevel = 0;
            texture.filterMode = FilterMode.Bilinear;
            www.LoadImageIntoTexture(texture);

            Rect rect = new Rect(0, 0, texture.width, texture.height);
            // Center pivot at 100 pixels per unit: a 512×256 image becomes a 5.12 by 2.56 unit
            // sprite.
            _curDownloadSprite = Sprite.Create(texture, rect, new Vector2(0.5f, 0.5f), 100f);
        }
        
        #endregion

        #region UtilMethods

        #region Set
        /// <summary>
        /// Stores the view even when the model isn't ready, so DownloadInter binds it when the
        /// download completes; if the model is already done, it binds now. A null view is ignored
        /// and the old one is kept.
        /// </summary>
        public void SetNewInter(CrossIntersitial inter, bool isShowNow)
        {
            if (inter == null)
            {
                return;
            }
            crossIntersitial = inter;
            if (CurInterModel == null || !CurInterModel.IsDownDone())
            {
                return;
            }
            
            crossIntersitial.BindResources(CurInterModel, isShowNow);
        }
        
        /// <summary>
        /// Waits frame by frame for the whole init pass, not just the interstitial part, before it
        /// stores the view and binds.
        /// </summary>
        public IEnumerator WaitForSetNewInter(CrossIntersitial inter, bool isShowNow)
        {
            if (inter == null)
            {
                yield break;
            }

            while (IsDownDone == false)
            {
                yield return null;
            }
            crossIntersitial = inter;
            if (CurInterModel == null || !CurInterModel.IsDownDone())
            {
                yield break;
            }
            
            crossIntersitial.BindResources(CurInterModel, isShowNow);
        }
        
        /// <summary>
        /// Follows the same rules as SetNewInter for the video view.
        /// </summary>
        public void SetNewVideo(CrossVideo video, bool isShowNow)
        {
            if (video == null)
            {
                return;
            }
            crossVideo = video;
            if (CurVideoModel == null || !CurVideoModel.IsDownDone())
            {
                return;
            }
            
            crossVideo.BindResources(CurVideoModel, isShowNow);
        }
        
        /// <summary>
        /// Follows the same rules as WaitForSetNewInter, waiting for the full pass before storing
        /// the video view.
        /// </summary>
        public IEnumerator WaitForSetNewVideo(CrossVideo video, bool isShowNow)
        {
            if (video == null)
            {
                yield break;
            }

            while (IsDownDone == false)
            {
                yield return null;
            }
            crossVideo = video;
            if (CurVideoModel == null || !CurVideoModel.IsDownDone())
            {
                yield break;
            }
            
            crossVideo.BindResources(CurVideoModel, isShowNow);
        }
        
        public void SetNewBannerVideo(BannerVideo bVideo)
        {
            if (bVideo == null)
            {
                return;
            }

            bannerVideo = bVideo;
            if (CurBannerVideoModel == null || !CurBannerVideoModel.IsDownDone())
            {
                return;
            }
            
            // Always binds with the show flag false; the other setters take that flag from the
            // caller.
            bVideo.BindResources(CurBannerVideoModel, false);
        }
        #endregion
        
        #endregion
        
    }
}

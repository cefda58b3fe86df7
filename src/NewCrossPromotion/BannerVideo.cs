/*
 * Promoted video in the result banner. Bound to a finished BannerVideoModel it plays the saved file;
 * PlayVideo(true) first waits for the manager's downloads to end.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Video;

namespace NewCrossPromotion
{
    /// <summary>
    /// The video shows only through the PlayVideo coroutine, which BindResources can start at once.
    /// </summary>
    public class BannerVideo : MonoBehaviour
    {
        [SerializeField] private VideoPlayer videoPlayer;

        private BannerVideoModel curBannerVideoModel;

        public void BindResources(BannerVideoModel newBannerVideoModel, bool showImmediately)
        {
            // A null or unfinished model is ignored, and any earlier binding stays in place.
            if (newBannerVideoModel == null || !newBannerVideoModel.IsDownDone())
            {
                return;
            }

            curBannerVideoModel = newBannerVideoModel;
            videoPlayer.url = curBannerVideoModel.videoPath;

            if (showImmediately)
            {
                gameObject.SetActive(true);
                StartCoroutine(PlayVideo());
            }
        }

        public IEnumerator PlayVideo(bool waitForDownload = false)
        {
            // With waitForDownload, it checks once per frame until the manager reports its
            // downloads done; it then plays only if a model was bound.
            while (waitForDownload && !Pattern.Singleton<NewCrossPromotionManager>.Instance.IsDownDone)
            {
                yield return null;
            }

            if (curBannerVideoModel == null)
            {
                yield break;
            }

            gameObject.SetActive(true);
            videoPlayer.Play();
        }

        public void HideAndPauseVideo()
        {
            // Pause keeps the playback position, so a later Play continues from there.
            videoPlayer.Pause();
            gameObject.SetActive(false);
        }
    }
}

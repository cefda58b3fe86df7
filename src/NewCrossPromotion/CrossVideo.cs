/*
 * Full-screen promoted video. Bound to a finished VideoModel it plays the saved file, at once if
 * asked; closing it stops the video and hands the assets back to the manager.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Video;

namespace NewCrossPromotion
{
    public class CrossVideo : MonoBehaviour
    {
        [SerializeField] private VideoPlayer videoPlayer;

        private VideoModel curVideoModel;

        public void BindResources(VideoModel newVideoModel, bool showImmediately)
        {
            if (newVideoModel == null || !newVideoModel.IsDownDone())
            {
                return;
            }

            curVideoModel = newVideoModel;
            videoPlayer.url = curVideoModel.videoPath;

            if (showImmediately)
            {
                gameObject.SetActive(true);
                StartCoroutine(PlayVideo());
            }
        }

        public IEnumerator PlayVideo()
        {
            if (curVideoModel == null)
            {
                yield break;
            }

            gameObject.SetActive(true);
            videoPlayer.Play();
        }

        public bool IsActive()
        {
            return gameObject.activeSelf;
        }

        public void OnPressedCloseButton()
        {
            videoPlayer.Stop();
            gameObject.SetActive(false);
            Pattern.Singleton<NewCrossPromotionManager>.Instance.ReleaseAssets(CrossPromoType.video);
        }
    }
}

/*
 * Runs stacked popups. popupStack holds the open types with the newest on top, each open popup
 * gets a pooled dimming panel behind it, and popupQueue holds popups that must wait until the
 * stack is empty. ShowPopup and PopHidePopup start coroutines that keep isTransition set for the
 * length of the animation, and new non-queued shows and back presses are ignored while it is set.
 * InitPopupManager must run before any other call, because it creates the stacks and the pool and
 * pre-initialises every popup. A separate loading popup sits outside the stack and hides itself
 * after a set time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;
using FENLEVIA.BoomThrow.Base;
using FENLEVIA.Util;

namespace FENLEVIA.BoomThrow.UI
{
    public class PopupManager : Singleton<PopupManager>
    {
        [SerializeField] PopupDictionary popupDic;
        [SerializeField] Dimming dimmingPrefab;
        [SerializeField] PopupBase loadingPopup;
        [SerializeField] CanvasScaler scaler;
        public Transform coinPopupTrs;

        /// <summary>
        /// True while a show or hide animation runs; it blocks non-queued shows and back presses,
        /// and other code can read or set it.
        /// </summary>
        public bool isTransition;

        public Stack<PopupType> popupStack { get; private set; }
        public Queue<PopupType> popupQueue { get; private set; }

        private ObjectPool<Dimming> dimmingPool;
        private Stack<Dimming> dimmingStack = null;

        private Coroutine loadContentRoutine;
        private CommonSetting commonSetting;

        #region !- - Preferences
        public void InitPopupManager()
        {
            scaler.matchWidthOrHeight = GameUtil.GetScaleMatch();
            commonSetting = SdbInstance<CommonSetting>.Get();
            
            // Setting Stacks
            popupStack = new Stack<PopupType>();
            popupQueue = new Queue<PopupType>();

            // Setting Dimming Pool
            dimmingPool = new ObjectPool<Dimming>(dimmingPrefab, "Dimming", scaler.transform, popupDic.Count, 4, true);
            dimmingStack = new Stack<Dimming>();

            // Every registered popup and the loading popup is pre-initialised once here;
            // SettingPopup reads the sound flags in PreInit, so SoundManager must be initialised
            // first.
            foreach (var popup in popupDic)
            {
                popup.Value.PreInit();
            }
            
            loadingPopup.PreInit();

            isTransition = false;
        }
        #endregion

        #region !- - Show & Hide
        /// <summary>
        /// Queued shows go to popupQueue whenever any popup is open and skip the duplicate and
        /// transition checks; non-queued shows are dropped if the same type is already stacked or
        /// an animation is running.
        /// </summary>
        public void ShowPopup(PopupType showingPopup, bool isQueued = false)
        {
            if (!IsInPopupDic(showingPopup))
            {
                Debug.LogError("This PopupType is Not Impl!!");
                return;
            }

            // Queue와 같이 예약식 팝업을 사용할 때
            if (isQueued)
            {
                if (popupStack.Count > 0)
                {
                    // Queued popups come out only when the stack drops to zero in
                    // HidePopupRoutine, one per hide.
                    popupQueue.Enqueue(showingPopup);
                    return;
                }
            }
            else
            {
                // 같은 popup이 이미 있을 때
                if (IsOverlapPopup(showingPopup))
                {
                    return;
                }

                if (isTransition) return;
            }

            StartCoroutine(ShowPopupRoutine(showingPopup));
        }

        IEnumerator ShowPopupRoutine(PopupType showingPopup)
        {
            isTransition = true;

            // Pushed before the animation, so duplicate checks and back presses already see it
            // during the show.
            popupStack.Push(showingPopup);

            // PushDimming compares counts after this push, so each new stack level normally gets
            // its own dim.
            PushDimming();

            var popup = popupDic[showingPopup];

            // Init runs before every show, not only once, so MPInit popups refresh their content
            // each time they open.
            if (popup is MPInit)
            {
                (popup as MPInit).Init();
            }

            // Show Popup Animation
            yield return popupDic[showingPopup].ShowPopup();

            // Content loading starts only after the show animation; its handle is kept so a hide
            // can stop it.
            if (popupDic[showingPopup] is ILoadContentPopup)
            {
                loadContentRoutine = StartCoroutine((popupDic[showingPopup] as ILoadContentPopup).WaitforContent());
            }

            isTransition = false;
        }
        #endregion

        // 뒤로 버튼을 눌렀을 때
        public void OnPressedBackKey()
        {
            if (popupStack.Count == 0)
            {
                return;
            }

            if (isTransition)
            {
                return;
            }

            // The top popup decides what the key does; ContinuePopup, for example, ends its timer
            // and hides itself.
            popupDic[popupStack.Peek()].OnPressedBackKey();
        }

        #region !- - Hide
        public void PopHidePopup()
        {
            Debug.Log("POP HIDE");

            // 팝업이 0개일 때
            if (popupStack.Count == 0)
            {
                return;
            }

            // Always hides the top popup. It returns only when a transition is running and that
            // popup is no longer shown, meaning a hide is already under way; in any other state a
            // new hide starts.
            PopupType popType = popupStack.Peek();

            // 이미 종료하는 Transition 도중일 때
            if (isTransition && !popupDic[popType].isShown)
            {
                return;
            }

            StartCoroutine(HidePopupRoutine(popType));
        }

        IEnumerator HidePopupRoutine(PopupType hidingPopup)
        {
            isTransition = true;

            // Stops content loading started by an earlier show before the hide animation runs.
            if (loadContentRoutine != null)
            {
                StopCoroutine(loadContentRoutine);
            }
            // 팝업 Hide Animation
            yield return popupDic[hidingPopup].HidePopup();

            // Popped after the animation, so during the hide the popup still counts as open for
            // duplicate checks and BackKeyManager.
            popupStack.Pop();

            isTransition = false;

            // If Popup is Zero
            if (popupStack.Count == 0 && popupQueue.Count > 0)
            {
                // When the last popup closes and popups are queued, the next one opens at once and
                // the dim is kept: with A open and B queued, hiding A leaves 0 popups and 1 dim,
                // and showing B makes 1 popup, so PushDimming reuses that dim.
                var popup = popupQueue.Dequeue();

                ShowPopup(popup);
                yield break;
            }

            PopDimming();
        }
        #endregion

        #region !- - Other Functions
        /// <summary>
        /// Adds a dim only when stacked popups outnumber dims, which keeps the two stacks one to
        /// one.
        /// </summary>
        void PushDimming()
        {
            if(dimmingStack.Count == popupStack.Count)
            {
                return;
            }

            var currDim = dimmingPool.Pop();

            currDim.Init();
            currDim.ShowDimming();

            dimmingStack.Push(currDim);
        }

        /// <summary>
        /// Expects a dim for the popup being removed; the panel goes back to the pool after its
        /// hide starts.
        /// </summary>
        void PopDimming()
        {
            var currDim = dimmingStack.Pop();
            currDim.HideDimming();

            dimmingPool.Push(currDim);
        }

        /// <summary>
        /// Scans the keys instead of indexing, so an unregistered type returns false rather than
        /// throwing.
        /// </summary>
        bool IsInPopupDic(PopupType checkType)
        {
            foreach (var item in popupDic)
            {
                if (checkType == item.Key)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks the whole stack, so a type open anywhere, not only on top, blocks a second copy.
        /// </summary>
        bool IsOverlapPopup(PopupType checkType)
        {
            // 이미 팝업이 켜져있을 때
            foreach (var item in popupStack)
            {
                if (item == checkType)
                {
                    return true;
                }
            }

            return false;
        }
        #endregion

        #region !- - Loading Popup 
        Coroutine loadingPopupRoutine;
        bool isShowLoading;
        
        /// <summary>
        /// Restarts the loading popup's show and schedules a hide after loadingPopupDuration;
        /// calling again while shown adds another timer, and whichever HideLoadingPopup runs first
        /// cancels the rest.
        /// </summary>
        public void ShowLoadingPopup()
        {
            loadingPopupRoutine = RestartCo(loadingPopupRoutine, loadingPopup.ShowPopup());
            Invoke(nameof(HideLoadingPopup), commonSetting.loadingPopupDuration);

            isShowLoading = true;
        }

        public void HideLoadingPopup()
        {
            // With isShowLoading cleared, a second hide call, from a timer or from other code,
            // does nothing.
            if (!isShowLoading)
                return;

            Debug.Log("HIDE POPUP");

            isShowLoading = false;

            CancelInvoke(nameof(HideLoadingPopup));

            // The show routine is stopped before the hide starts, so the two never run at the same
            // time.
            if (loadingPopupRoutine != null)
                StopCoroutine(loadingPopupRoutine);

            StartCoroutine(loadingPopup.HidePopup());
        }
        #endregion

        #region !- - Get Functions
        /// <summary>
        /// Returns null for an unregistered type instead of throwing, so callers must check.
        /// </summary>
        public PopupBase GetPopup(PopupType popupType)
        {
            if (!IsInPopupDic(popupType))
            {
                return null;
            }

            return popupDic[popupType];
        }
        #endregion
        /// <summary>
        /// Stops the old coroutine if there is one and returns the handle of the new one, or null
        /// when startCo is null. The caller must store the result, because setting stopCo to null
        /// changes only the local copy.
        /// </summary>
        protected Coroutine RestartCo(Coroutine stopCo, IEnumerator startCo)
        {
            if (stopCo != null)
            {
                StopCoroutine(stopCo);
                stopCo = null;
            }

            if (startCo != null)
            {
                return StartCoroutine(startCo);
            }

            return null;
        }
    }
}

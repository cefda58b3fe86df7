/*
 * Sends the Escape key, which Android raises for the back button, to the top popup if any is open
 * and otherwise to the current scene. InitBackKeyManager must run after PopupManager and
 * GameSceneManager exist. isEnable lets other code switch the key off.
 */
using UnityEngine;

using FENLEVIA.Util;

namespace FENLEVIA.BoomThrow.UI
{
    public class BackKeyManager : Singleton<BackKeyManager>
    {
        private PopupManager _popupMgr;
        private GameSceneManager _sceneMgr;

        public bool isEnable { get; set; }

        public void InitBackKeyManager()
        {
            _popupMgr = PopupManager.Instance;
            _sceneMgr = GameSceneManager.Instance;

            isEnable = true;
        }

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Debug.Log("WHAT");
                
                // 입력을 막을 때
                if (!isEnable)
                {
                    return;
                }

                // 현재 Popup이 있을 때
                if (_popupMgr.popupStack.Count > 0)
                {
                    // Popups take priority, so a scene never gets the back key while any popup is
                    // stacked.
                    _popupMgr.OnPressedBackKey();
                    return;
                }

                _sceneMgr.GetCurrScene().OnPressedBackKey();
            }
        }
    }
}

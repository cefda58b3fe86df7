/*
 * Turns a press of mouse button 0 into a throw request. Presses over a UI object or while
 * isCanThrow is false are ignored; ReleaseInput disables throwing and drops every subscriber.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace FENLEVIA.BoomThrow.Ingame
{
    /// <summary>
    /// 마우스 클릭 인풋 처리 클래스
    /// </summary>
    public class MotorInput : MonoBehaviour
    {
        #region Member Field

        public Action BoomEventAction;

        public bool isCanThrow;

        #endregion

        private void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                // Pointer id 0 is checked so that a press landing on a UI element such as a button
                // does not also throw.
                if (EventSystem.current.IsPointerOverGameObject(0))
                {
                    return;
                }

                if (!isCanThrow)
                {
                    return;
                }
                
                BoomEventAction?.Invoke();
            }
        }

        #region External Call

        public void ReleaseInput()
        {
            isCanThrow = false;
            BoomEventAction = null;
        }

        #endregion
    }
}

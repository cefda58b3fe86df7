/*
 * A static registry mapping event names to actions, shared by every caller for the life of the
 * app.
 */
using System;
using System.Collections.Generic;
using FENLEVIA.BoomThrow.Ingame;
using UnityEngine;

namespace FENLEVIA.Util
{
    /// <summary>인게임용 이벤트 매니져</summary>
    public class SimpleEventManager
    {
        static Dictionary<string, Action> eventDic = new Dictionary<string, Action>();

        /// <summary>
        /// 이벤트 추가!
        /// 이벤트의 키와 실행할 함수를 넘겨주면 됩니다!!!
        ///  </summary>
        public static void AddEvent(string eventName, Action action)
        {
            // Dictionary.Add throws ArgumentException for a name already registered, so each name
            // holds one action until it is removed.
            eventDic.Add(eventName, action);
        }

        public static void TriggerEvent(string eventName)
        {
            // Unknown names are logged and ignored rather than throwing.
            if (!eventDic.ContainsKey(eventName))
            {
                Debug.Log($"EventKey is not have!!, EventKey: {eventName}");
                return;
            }

            eventDic[eventName].Invoke();
        }

        public static void RemoveEvnet(string eventName)
        {
            if (!eventDic.ContainsKey(eventName))
            {
                Debug.Log($"EventKey is not have!!, EventKey: {eventName}");
                return;
            }

            eventDic.Remove(eventName);
        }
    }
}

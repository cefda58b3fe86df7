/*
 * Declares a generic AddEvent taking an event name and a value-returning function.
 */
using System;
using UnityEngine;

namespace FENLEVIA.Util
{
    /// <summary>인게임용 이벤트 매니져</summary>
    public class EventManager
    {
        public void AddEvent<T>(string evnetName, Func<T> func)
        {

        }
    }
}

/*
 * Caches one ScriptableObject per type T, loaded once from the Resources path "Sdb/" plus the type
 * name, for example "Sdb/GameSkinData".
 */
using UnityEngine;

namespace FENLEVIA
{
    public static class SdbInstance<T> where T : ScriptableObject
    {
        static T sdbData;

        static SdbInstance()
        {
            sdbData = Resources.Load<T>("Sdb/" + typeof(T).Name);
        }

        public static T Get()
        {
            return sdbData;
        }
    }
}

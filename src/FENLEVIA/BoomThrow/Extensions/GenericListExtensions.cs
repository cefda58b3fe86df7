/*
 * Picks a random list element with Unity's Random, optionally avoiding one element.
 */
using UnityEngine;
using System.Collections.Generic;

namespace FENLEVIA.BoomThrow.Extensions
{
    public static class GenericListExtensions
    {
        public static T UnityRandomInList<T>(this List<T> list)
        {
            // Integer Random.Range excludes its max, so the index falls in 0..Count-1; an empty
            // list throws.
            return list[Random.Range(0, list.Count)];
        }

        public static T UnityRandomInListExeceptionT<T>(this List<T> list, T exceptionT)
        {
            // 리스트가 하나예요 그러면 그냥 뽑아주시죠.
            if (list.Count == 1)
            {
                return list.UnityRandomInList();
            }

            // If exceptionT is absent, IndexOf gives -1 and no index is excluded. With duplicates,
            // only the first occurrence is excluded.
            int exceptionIndex = list.IndexOf(exceptionT);
            int result = 0;
            do
            {
                result = Random.Range(0, list.Count);
            } while (result == exceptionIndex);
            

            return list[result];
        }
    }
}

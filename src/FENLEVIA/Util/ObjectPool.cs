/*
 * Keeps inactive copies of a prefab under one parent. The pool grows by firstCount at creation and
 * by growCount whenever it runs dry. A new copy gets PreInit on its MPPreInit parts; a copy coming
 * back gets Release on its MPRelease parts. popList holds the copies that are out.
 * isUI keeps local layout (no world position) when a copy is parented; Pop(true) puts the copy
 * last among its siblings so it draws on top; Push(item, false) leaves the copy where it is
 * instead of putting it back under the pool's parent.
 */
using System.Collections.Generic;
using FENLEVIA.BoomThrow;
using UnityEngine;

namespace FENLEVIA.Util
{
    public class ObjectPool<T> where T : Component
    {
        public List<T> popList = new List<T>();

        private readonly Stack<T> _pool = new Stack<T>();
        private readonly T _prefab;
        private readonly string _name;
        private readonly Transform _parent;
        private readonly int _growCount;
        private readonly bool _isUI;

        public ObjectPool(T prefab, string name, Transform parent, int firstCount, int growCount, bool isUI = false)
        {
            _prefab = prefab;
            _name = name;
            _parent = parent;
            _growCount = growCount;
            _isUI = isUI;

            Grow(firstCount);
        }

        private void Grow(int count)
        {
            for (int i = 0; i < count; i++)
            {
                T item = Object.Instantiate(_prefab, _parent, !_isUI);
                item.name = _name;
                item.gameObject.SetActive(false);

                foreach (var component in item.GetComponents<Component>())
                {
                    (component as MPPreInit)?.PreInit();
                }

                _pool.Push(item);
            }
        }

        public T Pop(bool isLastSibling = false)
        {
            if (_pool.Count == 0)
            {
                Grow(_growCount);
            }

            T item = _pool.Pop();

            if (isLastSibling)
            {
                item.transform.SetAsLastSibling();
            }

            item.gameObject.SetActive(true);
            popList.Add(item);
            return item;
        }

        public void Push(T item, bool isResetParent = true)
        {
            // A copy that is not out is ignored, so it never sits in the pool twice.
            if (!popList.Remove(item))
            {
                return;
            }

            foreach (var component in item.GetComponents<Component>())
            {
                (component as MPRelease)?.Release();
            }

            item.gameObject.SetActive(false);

            if (isResetParent)
            {
                item.transform.SetParent(_parent, !_isUI);
            }

            _pool.Push(item);
        }

        public void Push(T[] items, bool isResetParent = true)
        {
            foreach (var item in items)
            {
                Push(item, isResetParent);
            }
        }
    }
}

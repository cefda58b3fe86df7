// Stand-in for the Optimized ScrollView Adapter's grid: the adapter keeps one cell per item, each an active copy
// of the params' cell prefab under the params' content (named "<prefab name> <index>"), and updates every
// cell's views holder on Refresh.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace frame8.ScrollRectItemsAdapter.Util.GridView
{
    [Serializable]
    public class BaseParams
    {
        public RectTransform content;
    }

    [Serializable]
    public class GridParams : BaseParams
    {
        public RectTransform cellPrefab;
    }

    public class CellViewsHolder
    {
        public int ItemIndex;
        public RectTransform root;
        public RectTransform views;

        // The cell's views are its first child (the library's cell prefab layout: root > views).
        public virtual void CollectViews()
        {
            views = (root.childCount > 0 ? root.GetChild(0) : root) as RectTransform;
        }
    }

    public abstract class GridAdapter<TParams, TCellVH> : MonoBehaviour
        where TParams : GridParams where TCellVH : CellViewsHolder, new()
    {
        [SerializeField] protected TParams _Params;
        protected int _CellsCount;
        readonly List<TCellVH> cells = new List<TCellVH>();

        public virtual void Refresh()
        {
            ResetItems(_CellsCount);
        }

        public virtual void ResetItems(int cellsCount)
        {
            _CellsCount = cellsCount;
            cells.RemoveAll(vh => vh.root == null);
            while (cells.Count > cellsCount)
            {
                Destroy(cells[cells.Count - 1].root.gameObject);
                cells.RemoveAt(cells.Count - 1);
            }
            while (cells.Count < cellsCount)
            {
                var cell = Instantiate(_Params.cellPrefab.gameObject, _Params.content, false);
                cell.name = _Params.cellPrefab.name + " " + cells.Count;
                cell.SetActive(true);
                var vh = new TCellVH { root = cell.GetComponent<RectTransform>(), ItemIndex = cells.Count };
                vh.CollectViews();
                cells.Add(vh);
            }
            for (int i = 0; i < cells.Count; i++)
            {
                cells[i].ItemIndex = i;
                UpdateCellViewsHolder(cells[i]);
            }
        }

        protected abstract void UpdateCellViewsHolder(TCellVH viewsHolder);
    }
}

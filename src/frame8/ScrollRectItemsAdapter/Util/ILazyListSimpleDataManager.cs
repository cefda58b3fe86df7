using UnityEngine;

namespace frame8.ScrollRectItemsAdapter.Util
{
	/// <summary>
	/// <para>Exposes the simple data manager API</para>
	/// </summary>
	public interface ILazyListSimpleDataManager<TItem>
	{
		void Refresh();

		LazyList<TItem> Data { get; }
	}
}

/*
 * Scroll view abstraction: callers read and set a normalized position, query the content size, and
 * receive position-change events.
 */
using System;
using UnityEngine.EventSystems;

namespace frame8.Logic.Misc.Visual.UI
{
	public interface IScrollRectProxy
	{
		event Action<float> ScrollPositionChanged;

		void SetNormalizedPosition(float normalizedPosition);
		float GetNormalizedPosition();
        float GetContentSize();
    }
}

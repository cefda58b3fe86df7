/*
 * Chooses and lays out result-screen banners. InitResultBannerArea collects each banner that can
 * show, keeps one coin banner when both qualify, and returns the total height.
 * ShowResultBannerArea stacks them downward with staggered delays. PreInit must run first.
 */
using System;
using System.Collections.Generic;
using FENLEVIA.BoomThrow.Base;
using FENLEVIA.BoomThrow.Native;
using UnityEngine;
using UnityEngine.UI;

namespace FENLEVIA.BoomThrow.UI
{
	[Serializable] public class ResultBannerDictionary: SerializableDictionary<ResultBannerType, ResultBannerBase> {}
	
	public class ResultBannerArea : MonoBehaviour
	{
		[SerializeField] private ResultBannerDictionary _resultbannerDic;
		[SerializeField] private float _bannerMargin = 20f;

		[SerializeField]
		private bool isFirstAdFree = false;
		
		private List<ResultBannerType> _currShowBannerTypes;

		private bool isShowAdFree = false;

		public void PreInit()
		{
			_currShowBannerTypes = new List<ResultBannerType>();
			foreach (var item in _resultbannerDic)
			{
				item.Value.PreInit();
			}
			isShowAdFree = isFirstAdFree;
		}

		public float InitResultBannerArea()
		{
			var coinBannerNum = 0;
			_currShowBannerTypes.Clear();
			foreach (var item in _resultbannerDic)
			{
				if (item.Value.IsCanShow())
				{
					if (item.Key == ResultBannerType.AdFreeCoin || item.Key == ResultBannerType.MpFreeCoin)
						coinBannerNum ++;
					_currShowBannerTypes.Add(item.Key);
				}
			}

			// When both coin banners qualify, they alternate between calls, starting from
			// isFirstAdFree.
			if (coinBannerNum == 2)
			{
				Debug.Log("CHECK @@@@@");
				if(isShowAdFree)
					_currShowBannerTypes.Remove(ResultBannerType.MpFreeCoin);
				else
					_currShowBannerTypes.Remove(ResultBannerType.AdFreeCoin);
				isShowAdFree = !isShowAdFree;
			}

			var bannerHegiht = 0f;
			foreach (var showType in _currShowBannerTypes)
			{
				_resultbannerDic[showType].InitReusltBanner();
				bannerHegiht += _resultbannerDic[showType].GetHeight();
			}

			return bannerHegiht;
		}

		public void ShowResultBannerArea()
		{
			// x = -Screen.width starts banners off to the left; y values are banner centres.
			var pos = new Vector2(-Screen.width, 0);

			for (var i = 0; i < _currShowBannerTypes.Count; i++)
			{
				var type = _currShowBannerTypes[i];
				
				var band = _resultbannerDic[type];

				// With heights 100 and 80 and a margin of 20, the centres land at 0 and -110, with
				// delays of 0 and 0.3.
				if (i > 0)
					pos.y -= (band.GetHeight() * 0.5f);

				band.ShowResultBanner(pos, i * 0.3f);
				pos.y -= (band.GetHeight() * 0.5f + _bannerMargin);
			}
		}

		public void HideAll()
		{
			foreach (var type in _currShowBannerTypes)
			{
				_resultbannerDic[type].HideResultBanner();
			}
		}
	}
}

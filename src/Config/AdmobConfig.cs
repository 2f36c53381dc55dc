/*
 * Inspector-set ad IDs exposed read-only; only the Android fields have getters, and the iOS fields
 * are serialized but not read here.
 */
using System;
using UnityEngine;


namespace Fenrivel.Config
{
	[Serializable]
	public class AdMobConfig
	{
		[SerializeField]
		private string _androidBannerAdID;
		[SerializeField]
		private string _iosBannerAdID;
		[SerializeField]
		private string _androidAdMobInterstitial;
		[SerializeField]
		private string _iOSAdMobInterstitial;
		

		public AdMobConfig()
		{
		}

	
		public string m_bannerAdID
		{
			// Returns the Android banner ID whatever the running platform.
			get { return _androidBannerAdID; }
		}

		
		public string m_adMobInterstitial
		{
			// Returns the Android interstitial ID whatever the running platform.
			get { return _androidAdMobInterstitial; }
		}

		
	}
}

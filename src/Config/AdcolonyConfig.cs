/*
 * Inspector-set ad settings exposed through read-only getters; the zone ID array is not serialized
 * and is created on first read.
 */
using System;
using UnityEngine;


namespace Fenrivel.Config
{
	[Serializable]
	public class AdcolonyConfig
	{
		[SerializeField]
		private string _androidAppVersion;
		[SerializeField]
		private string _iosAppVersion;
		[SerializeField]
		private string _appID;

		/// <summary>
		/// Private and without SerializeField, so it is not serialized; it stays null until the
		/// getter runs.
		/// </summary>
		private string[] _adZoneIDs;



        public AdcolonyConfig()
		{
		}

		public string m_androidAppVersion
		{
			get { return _androidAppVersion; }
		}

		public string m_iosAppVersion
		{
			get { return _iosAppVersion; }
		}

		public string m_appID
		{
			get { return _appID; }
		}

		public string[] m_adZoneIDs
		{
			get 
			{
				if(_adZoneIDs == null)
				{
					// Creates a one-element array whose entry is null, so callers always get an
					// array back.
					_adZoneIDs = new string[1];
				}
				return _adZoneIDs; 
			}
		}
	}
}

/*
 * Holds an app ID and signature pair for each of three stores: iOS, Google Play and Amazon.
 */
using System;
using UnityEngine;

namespace Fenrivel.Config
{
	[Serializable]
	public class ChartboostConfig
	{
		/// <summary>
		/// Each store's ID and signature are set in the inspector and read only through the getters
		/// below.
		/// </summary>
		[SerializeField]
		private string _iosAppID;
		[SerializeField]
		private string _iosAppSignature;
		[SerializeField]
		private string _googlePlayAppID;
		[SerializeField]
		private string _googlePlaySignature;
		[SerializeField]
		private string _amazonAppID;
		[SerializeField]
		private string _amazonSignature;
        
		/// <summary>
		/// Each getter returns its field as stored, with no check or default.
		/// </summary>
		public string m_iosAppID
		{
			get { return _iosAppID; }
		}

		public string m_iosAppSignature
		{
			get { return _iosAppSignature; }
		}

		public string m_googlePlayAppID
		{
			get { return _googlePlayAppID; }
		}
        
		public string m_googlePlaySignature
		{
			get { return _googlePlaySignature; }
		}

		public string m_amazonAppID
		{
			get { return _amazonAppID; }
		}

		public string m_amazonSignature
		{
			get { return _amazonSignature; }
		}
	}
}

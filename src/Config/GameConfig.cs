/*
 * Asset holding the game's settings: the AWS connection and the three ad networks' blocks, each
 * exposed read-only.
 */
using UnityEngine;

namespace Fenrivel.Config
{
	public class GameConfig : ScriptableObject
	{
		[SerializeField]
		private AWSConfig _awsConfig;
		[SerializeField]
		private AdMobConfig _adMobConfig;
		[SerializeField]
		private AdcolonyConfig _adcolonyConfig;
		[SerializeField]
		private ChartboostConfig _chartboostConfig;

		public AWSConfig m_awsConfig
		{
			get { return _awsConfig; }
		}

		public AdMobConfig m_adMobConfig
		{
			get { return _adMobConfig; }
		}

		public AdcolonyConfig m_adcolonyConfig
		{
			get { return _adcolonyConfig; }
		}

		public ChartboostConfig m_chartboostConfig
		{
			get { return _chartboostConfig; }
		}
	}
}

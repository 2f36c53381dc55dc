/*
 * Other players' profiles, loaded from the backend with the local player's login and kept by
 * user id. me_onFinishLoadingEachProfile is raised as each load finishes.
 */
using System.Collections.Generic;
using Fenrivel.AWS;

namespace Fenrivel.BikePlayer.Profile {
	public class ProfileManager {
		private readonly AWSElasticBeanStalk _elasticBeanStalk;
		private readonly PlayerProfile _localPlayerProfile;
		private readonly Dictionary<string, PlayerProfile> _profiles = new Dictionary<string, PlayerProfile>();

		public event D_OnFinishLoadProfileAWS me_onFinishLoadingEachProfile;

		public ProfileManager(AWSElasticBeanStalk elasticBeanStalk, PlayerProfile localPlayerProfile) {
			_elasticBeanStalk = elasticBeanStalk;
			_localPlayerProfile = localPlayerProfile;
		}

		/// <summary>
		/// Returns the user's profile, and starts loading the asked data unless it is loaded or
		/// loading. dataVersion is the version of the data the caller reads.
		/// </summary>
		public PlayerProfile GetOrLoadProfile(string userID, EProfileAWSDataFlag dataFlag, int dataVersion) {
			PlayerProfile profile;
			if(_profiles.TryGetValue(userID, out profile) == false) {
				profile = new PlayerProfile(_elasticBeanStalk, userID);
				profile.me_onFinishLoadProfileAWS += OnFinishLoadProfile;
				_profiles.Add(userID, profile);
			}
			if(IsProfileDataReady(userID, dataFlag) == false && profile.m_loadingStatus != EProfileLoadingFlag.LOADING) {
				profile.Load(_localPlayerProfile, dataFlag);
			}
			return profile;
		}

		public bool IsProfileDataReady(string userID, EProfileAWSDataFlag dataFlag) {
			PlayerProfile profile;
			return _profiles.TryGetValue(userID, out profile) && (profile.m_loadedData & dataFlag) == dataFlag;
		}

		private void OnFinishLoadProfile(string err, EProfileAWSDataFlag awsDataStatus, EProfileLoadingFlag loadingStatus, PlayerProfile playerProfile) {
			if(me_onFinishLoadingEachProfile != null) {
				me_onFinishLoadingEachProfile(err, awsDataStatus, loadingStatus, playerProfile);
			}
		}
	}
}

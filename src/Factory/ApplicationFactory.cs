/*
 * Hands out the app's single instance of each manager, creating it on first use. The components
 * among them live on one GameObject that survives scene loads; when that object is gone (the
 * engine was reset), everything is created anew on the next call.
 */
using Fenrivel.AWS;
using Fenrivel.BikePlayer.Profile;
using Fenrivel.Config;
using Fenrivel.Facebook;
using Fenrivel.HUD;
using Fenrivel.IGP.VirtualEconomic;
using Fenrivel.Online;
using Fenrivel.Setting;
using Fenrivel.Trick;
using UnityEngine;

namespace Fenrivel.Factory {
	public static class ApplicationFactory {
		/// <summary>
		/// Host of the component managers. A destroyed Unity object compares equal to null, so the
		/// check in GetApplicationObject sees when it is gone.
		/// </summary>
		private static GameObject _applicationObject;
		private static GameConfig _gameConfig;
		private static AWSElasticBeanStalk _elasticBeanStalk;
		private static PlayerProfile _localPlayerProfile;
		private static ProfileManager _profileManager;
		private static VirtualEconomicManager _virtualEconomicManager;
		private static TrickDataManager _trickDataManager;
		private static FacebookManager _facebookManager;
		private static GameOnlineManager _gameOnlineManager;
		private static NGUIHelper _nguiHelper;
		private static MTBAudioSettingContainer _audioSetting;

		/// <summary>
		/// Every getter calls this before reading its cache, so a lost host clears all cached
		/// managers together and none built for the old host is handed out again.
		/// </summary>
		private static GameObject GetApplicationObject() {
			if(_applicationObject == null) {
				_gameConfig = null;
				_elasticBeanStalk = null;
				_localPlayerProfile = null;
				_profileManager = null;
				_virtualEconomicManager = null;
				_trickDataManager = null;
				_facebookManager = null;
				_gameOnlineManager = null;
				_nguiHelper = null;
				_audioSetting = null;
				_applicationObject = new GameObject("ApplicationFactory");
				// Keeps the host, and the components added to it, alive across scene loads.
				Object.DontDestroyOnLoad(_applicationObject);
			}
			return _applicationObject;
		}

		public static GameConfig GetGameConfig() {
			GetApplicationObject();
			if(_gameConfig == null) {
				// Read from a Resources asset; the editor takes m_editorGameConfig and builds take
				// m_gameConfig.
				ConfigProxy configProxy = Resources.Load("Config/ConfigProxy", typeof(ConfigProxy)) as ConfigProxy;
				_gameConfig = Application.isEditor ? configProxy.m_editorGameConfig : configProxy.m_gameConfig;
			}
			return _gameConfig;
		}

		public static AWSElasticBeanStalk GetAWSElasticBeanStalk() {
			GameObject applicationObject = GetApplicationObject();
			if(_elasticBeanStalk == null) {
				// AWSElasticBeanStalk and its error handler are added as a pair on first use, with
				// the handler wired to this instance; GetGameConfig loads the config first if it
				// is not cached.
				_elasticBeanStalk = applicationObject.AddComponent<AWSElasticBeanStalk>();
				_elasticBeanStalk.Initialize(GetGameConfig().m_awsConfig);
				applicationObject.AddComponent<AWSAuthorizeErrorHandler>().Initialize(_elasticBeanStalk);
			}
			return _elasticBeanStalk;
		}

		public static PlayerProfile GetLocalPlayerProfile() {
			GetApplicationObject();
			if(_localPlayerProfile == null) {
				// First use also creates the AWS component, and the config before it.
				_localPlayerProfile = new PlayerProfile(GetAWSElasticBeanStalk());
			}
			return _localPlayerProfile;
		}

		public static ProfileManager GetProfileManager() {
			GetApplicationObject();
			if(_profileManager == null) {
				// Both dependencies come from their own getters, so calling this first builds the
				// whole chain: config, AWS component, profile, then this manager.
				_profileManager = new ProfileManager(GetAWSElasticBeanStalk(), GetLocalPlayerProfile());
			}
			return _profileManager;
		}

		public static VirtualEconomicManager GetVirtualEconomicManager() {
			GetApplicationObject();
			if(_virtualEconomicManager == null) {
				// Shares the same local profile instance with ProfileManager.
				_virtualEconomicManager = new VirtualEconomicManager(GetLocalPlayerProfile());
			}
			return _virtualEconomicManager;
		}

		public static TrickDataManager GetTrickDataManager() {
			GetApplicationObject();
			if(_trickDataManager == null) {
				_trickDataManager = new TrickDataManager();
			}
			return _trickDataManager;
		}

		public static FacebookManager GetFacebookManager() {
			GameObject applicationObject = GetApplicationObject();
			if(_facebookManager == null) {
				// A component of the host, so it is destroyed with it and added again on the next
				// call after a reset.
				_facebookManager = applicationObject.AddComponent<FacebookManager>();
			}
			return _facebookManager;
		}

		public static GameOnlineManager GetGameOnlineManager() {
			GetApplicationObject();
			if(_gameOnlineManager == null) {
				// Built on the FacebookManager component, which is added first if absent.
				_gameOnlineManager = new GameOnlineManager(GetFacebookManager());
			}
			return _gameOnlineManager;
		}

		public static NGUIHelper GetNGUIHelper() {
			GetApplicationObject();
			if(_nguiHelper == null) {
				// Dropped on reset like the components, though it is not one.
				_nguiHelper = new NGUIHelper();
			}
			return _nguiHelper;
		}

		public static MTBAudioSettingContainer GetAudioSetting() {
			GetApplicationObject();
			if(_audioSetting == null) {
				_audioSetting = new MTBAudioSettingContainer();
			}
			return _audioSetting;
		}
	}
}

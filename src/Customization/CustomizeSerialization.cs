/*
 * Connects the character and bike customisation components to the player profile. Initialize runs
 * once: it sets up both components and subscribes to profile load and unload events. When
 * m_usedOwnerProfile is set, it also applies the local profile's saved look. Saved looks go
 * through SetSkinToCurrentCharacterInPlayerProfile, which falls back to default skins when data is
 * missing or not owned. SaveCustomizeInfoToProfile writes a complete, validated bike-and-humanoid
 * pair back to the profile.
 */
using UnityEngine;
using System.Collections.Generic;
using Fenrivel;
using Fenrivel.BikePlayer;
using Fenrivel.BikePlayer.Profile;
using Fenrivel.IGP.VirtualEconomic;
using Fenrivel.Factory;

namespace Fenrivel.Customization {
public class CustomizeSerialization : MonoBehaviour {
	
	public bool	m_usedOwnerProfile = true;
	
	private const int FILE_VERSION = 2;

	public CharacterCustomization m_characterCustomization;
	public BikeCustomization m_bikeCustomization;
	
	private int _fileVersion;
	private bool _isInitialize = false;
	private PlayerProfile  _profile;
	private VirtualEconomicManager _vm;
	
	void Awake () {
		Initialize ();
	}
	
	/// <summary>
	/// Returns true only on the first call, so a subclass can run its own setup once by checking
	/// the base result. Every public entry point below does nothing until this has run.
	/// </summary>
	public virtual bool Initialize () {
		if (_isInitialize == false) {
			_isInitialize = true;
			m_characterCustomization.Initialize();
			m_bikeCustomization.Initialize();

			// Get player profile
			_profile = ApplicationFactory.GetLocalPlayerProfile();
			_vm = ApplicationFactory.GetVirtualEconomicManager();
			_profile.me_onFinishLoadProfileAWS += OnFinishLoadProfile;
			_profile.me_onUnloadedProfileAWS += OnUnloadProfile;
			if(m_usedOwnerProfile)
				SetSkinToCurrentCharacterInPlayerProfile(_profile);
			return true;
		}
		return false;
	}
	
	private void OnFinishLoadProfile(string err, EProfileAWSDataFlag awsDataStatus, EProfileLoadingFlag loadingStatus, PlayerProfile playerProfile) {
		// Reapplies the look only when loading is DONE and both the character info and skin set
		// flags are present; partial loads are ignored. It applies the stored local profile, not
		// the argument.
		if ( loadingStatus == EProfileLoadingFlag.DONE && ((awsDataStatus & EProfileAWSDataFlag.CHARACTER_INFO) > 0) && ((awsDataStatus & EProfileAWSDataFlag.ESKIN_SET) > 0)) {
			SetSkinToCurrentCharacterInPlayerProfile(_profile);
		}
	}
	
	private void OnUnloadProfile (PlayerProfile playerProfile) {
		SetSkinToCurrentCharacterInPlayerProfile(playerProfile);
	}
	
	public void SetToDefaultSkin()
	{
		m_bikeCustomization.SetDefaultSkin(_vm);
		m_characterCustomization.SetDefaultSkin(_vm);
	}

	
	private void SetCharacterNameToCurrent(PlayerProfile playerProfile) {
		m_bikeCustomization.SetCharacterNameToCurrentCharacter (playerProfile);
		
		m_characterCustomization.SetCharacterNameToCurrentCharacter (playerProfile);
	}
	
	public void SetSkinToCurrentCharacterInPlayerProfile(PlayerProfile playerProfile) {
		if (_isInitialize == false)
			return;
		if ( playerProfile.m_currentSerializeInfo != null) {
			
			// Ownership is checked only for the local user's profile. If the economy manager
			// rejects even one entry, names are reset and both bike and rider go back to defaults.
			// Other users' looks skip this check.
			if(_profile.m_userID == playerProfile.m_userID) {
				foreach(var info in playerProfile.m_currentSerializeInfo) {
					if(_vm.ValidateCustomSerializeInfo(info.Value) == false) {
						SetCharacterNameToCurrent(playerProfile);
						SetToDefaultSkin();
						return;
					}
				}
			}
			SetSkin (playerProfile.m_currentSerializeInfo);
		} else {
			SetCharacterNameToCurrent(playerProfile);
			SetToDefaultSkin();
		}
	}
	
	
	
	public void SetSkin(Dictionary<EModelCategory, CustomSerializeInfo> customSerializeInfoDict) {
		if (_isInitialize == false)
			return;
		foreach( var characterSerializeInfo in customSerializeInfoDict) {
			BaseCustomization customizeMethod = GetBaseCustomization ( characterSerializeInfo.Key);
			// An entry that fails the component's own validation is skipped while the rest still
			// apply, so a bad bike entry leaves the rider look unchanged.
			if ( customizeMethod.ValidateSerializeInfo( characterSerializeInfo.Value)) {
				customizeMethod.ReadCustomSerializeInfo(characterSerializeInfo.Value);
			}
		}
	}
	
	private BaseCustomization GetBaseCustomization(EModelCategory modelCategory) {
		if(modelCategory ==  EModelCategory.BIKE) return m_bikeCustomization;
		if(modelCategory == EModelCategory.HUMANOID) return m_characterCustomization;
		return null;
	}
	
	public CustomSerializeInfo GetCustomSerializeInfo(EModelCategory modelCategory) {
		if( modelCategory ==  EModelCategory.HUMANOID) {
			return m_characterCustomization.WriteCustomSerializeInfo();
		} else if( modelCategory == EModelCategory.BIKE) {
			return m_bikeCustomization.WriteCustomSerializeInfo();
			
		}
		return null;
	}
	
	/// <summary>
	/// Produces the two-entry shape that SaveCustomizeInfoToProfile requires.
	/// </summary>
	public Dictionary<EModelCategory, CustomSerializeInfo> GetModelCharacterSerializeInfo() {
		return new Dictionary<EModelCategory, CustomSerializeInfo>() {
			{ EModelCategory.BIKE, m_bikeCustomization.WriteCustomSerializeInfo()},
			{ EModelCategory.HUMANOID, m_characterCustomization.WriteCustomSerializeInfo()}
		};
	}
	
	public void SaveCustomizeInfoToProfile(string character, Dictionary<EModelCategory, CustomSerializeInfo> characterSerializeInfo, PlayerProfile playerProfile) {
		if (_isInitialize == false)
			return;
		// Saving needs exactly one BIKE entry and one HUMANOID entry. Any other shape, or any
		// entry that fails either validation, returns without saving anything.
		if (characterSerializeInfo.Count != 2 || !characterSerializeInfo.ContainsKey( EModelCategory.BIKE) || !characterSerializeInfo.ContainsKey( EModelCategory.HUMANOID)) {
			return;
		}
		foreach( var info in characterSerializeInfo) {
			BaseCustomization customizeMethod = GetBaseCustomization ( info.Key);
			if(customizeMethod == null || customizeMethod.ValidateSerializeInfo(info.Value) == false || _vm.ValidateCustomSerializeInfo(info.Value) == false) {
				return;
			}
		}
		
		Debug.Log ("Save Customization in Profile");
		playerProfile.SetCustomSerializeInfoDict(character, characterSerializeInfo);
		playerProfile.SaveProfile();
	}
	
	protected virtual void OnDestroy () {
		// Removes the handlers added in Initialize so the profile stops calling into this
		// destroyed component.
		_profile.me_onFinishLoadProfileAWS -= OnFinishLoadProfile;
		_profile.me_onUnloadedProfileAWS -= OnUnloadProfile;
	}
}
}

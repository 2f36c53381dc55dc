/*
 * Shows another player's look. SetPlayerUserID asks the profile manager for that user's profile
 * with character info. It applies the look at once if the profile is already loaded, and otherwise
 * when the manager reports that the load has finished. This class extends the base setup by
 * subscribing to the manager's per-profile load event.
 */
using UnityEngine;
using System.Collections.Generic;
using Fenrivel.BikePlayer.Profile;
using Fenrivel.BikePlayer.Utility;
using Fenrivel.BikePlayer.Network;
using Fenrivel.Config;
using Fenrivel.Factory;
using MiniJSON;

namespace Fenrivel.Customization {
// for community mode only to see friends current customization
public class FriendCustomizationSerialization : CustomizeSerialization {
	
	private ProfileManager _profileManager;
	
	private List<string> _friendUserIDs = new List<string> ();
	
	private string _shownUserID;
	
	
	public override bool Initialize () {
		if (base.Initialize()) {
			_profileManager = ApplicationFactory.GetProfileManager();
			_profileManager.me_onFinishLoadingEachProfile += OnFinishLoadProfileAWS;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Runs for every profile the manager finishes loading; only a finished load of the user asked
	/// for last is shown.
	/// </summary>
	private void OnFinishLoadProfileAWS (string err, EProfileAWSDataFlag awsDataStatus, EProfileLoadingFlag loadingStatus, PlayerProfile playerProfile) {
		if (playerProfile.m_userID == _shownUserID && loadingStatus == EProfileLoadingFlag.DONE)
			SetSkinToCurrentCharacterInPlayerProfile( playerProfile);
	}
	
	
	public void SetPlayerUserID(string userID) {
		_shownUserID = userID;
		PlayerProfile pl = _profileManager.GetOrLoadProfile(userID, EProfileAWSDataFlag.CHARACTER_INFO, 2);
		if(_profileManager.IsProfileDataReady(userID, EProfileAWSDataFlag.CHARACTER_INFO))
			SetSkinToCurrentCharacterInPlayerProfile(pl);
	}
	
	protected override void OnDestroy () {
		base.OnDestroy();
		if(_profileManager!=null) {
			_profileManager.me_onFinishLoadingEachProfile -= OnFinishLoadProfileAWS;
		}
	}
}
}

/*
 * Queues and shows one pop-up for each trick newly unlocked by a level-up or a play-count rise.
 * Update first waits out a one-second delay. It then compares the unlock lists at the previous and
 * current progress through CheckNewTrickUnlocked and clears the profile's flags. On later frames
 * it shows the queued tricks one at a time, only when no loading screen or other pop-up is up,
 * with a three-second gap between them. Once the queue is empty a static flag stops all further
 * checks until a new instance is built.
 */
using UnityEngine;
using Fenrivel.HUD;
using Fenrivel.HUD.DailyBonus;
using Fenrivel.HUD.Loading;
using System.Collections.Generic;
using Fenrivel.Factory;
using Fenrivel.BikePlayer.Profile;
using Fenrivel.Trick;
using Fenrivel.GameLocalization;

namespace Fenrivel.HUD.ContentNoticeHUD
{
	public class ContentNotice  {
		private PopupManager            _popupManager;
		private LoadingSceneHUD    		_loadingSceneHUD;
		/// <summary>
		/// Static, so it is shared by every ContentNotice; each constructor resets it to false,
		/// which re-enables checking for all instances.
		/// </summary>
		static bool _alreadyShowNotice = false;
		/// <summary>
		/// Seconds left before Update does anything; starts at 1 and is set to 3 after each pop-up
		/// so the next one waits.
		/// </summary>
		float _delayLeft = 1;
		private PlayerProfile               _playerProfile;
		/// <summary>
		/// First-in, first-out queue filled by CheckNewTrickUnlocked and drained from index 0, one
		/// entry per pop-up.
		/// </summary>
		private List<GesturePattern>        _pendingNewUnlockedGesturePattern = new List<GesturePattern>();
		

		public ContentNotice(PopupManager popupManager, LoadingSceneHUD loadingSceneHUD)
		{
			_alreadyShowNotice = false;
			_popupManager           = popupManager;
			_loadingSceneHUD       = loadingSceneHUD;
			_playerProfile = ApplicationFactory.GetLocalPlayerProfile();            
		}
	
		/// <summary>
		/// Check if newly leved up player unlocked any new trick (check thoe pool difference from prev level pool and current level pool).
		/// </summary>
		/// <param name="prevLevel">Previous level that player is on before level up.</param>
		/// <param name="prevPlayCount">Previous play count that player arrived on prev level.</param>
		/// <param name="currentLevel">Current level that player is on.</param>
		/// <param name="currentPlayCount">Current play count that player arrived on current level.</param>
		private void CheckNewTrickUnlocked(int prevLevel, int prevPlayCount, int currentLevel, int currentPlayCount)
		{
			// Both lists are filled by the trick data manager with the patterns allowed at each
			// level and play count; the difference between them is what gets queued.
			List<GesturePattern> prevAllowGesturePatternList = new List<GesturePattern>();
			List<GesturePattern> allowGesturePatternList     = new List<GesturePattern>();
			TrickDataManager trickDataManager = ApplicationFactory.GetTrickDataManager();
            
			trickDataManager.GetUnlockTricks(prevLevel, prevPlayCount, prevAllowGesturePatternList);
			trickDataManager.GetUnlockTricks(currentLevel, currentPlayCount, allowGesturePatternList);
            
			// Patterns are queued only when the current list is longer; for example prev {A,B} and
			// current {A,B,C} queues C. Equal lengths queue nothing even if the contents differ.
			if(allowGesturePatternList.Count > prevAllowGesturePatternList.Count)
			{
				for(int t = 0; t < allowGesturePatternList.Count; t++)
				{
					// Contains uses GesturePattern's equality, so the same pattern object must
					// appear in both lists for it to count as already known.
					if(!prevAllowGesturePatternList.Contains(allowGesturePatternList[t]))
					{
						_pendingNewUnlockedGesturePattern.Add(allowGesturePatternList[t]);
					}
				}
			}
		}

		/// <summary>
		/// Must be called once per frame by its owner; the delay counts down with Time.deltaTime.
		/// </summary>
		public void Update()
		{
				// delay popup show
				if(_delayLeft > 0)
				{
					_delayLeft -= Time.deltaTime;
					return;
				}

				if(!_alreadyShowNotice)
				{
                    
					// The comparison runs on a frame of its own, before any pop-up, so the queue
					// is filled before the branch below drains it.
					if(_playerProfile.m_newLeveledUp || _playerProfile.m_newPlayCount)
					{
						// Only the flagged value is stepped back by one. For example, level 5 with
						// m_newLeveledUp and no new play count compares level 4 with level 5 at
						// the same play count.
						int prevLevel = _playerProfile.m_newLeveledUp ? _playerProfile.m_currentLevel - 1 : _playerProfile.m_currentLevel;
						int prevPlayCount = _playerProfile.m_newPlayCount ? _playerProfile.m_playCount - 1    : _playerProfile.m_playCount;
                        
						CheckNewTrickUnlocked(prevLevel, prevPlayCount, _playerProfile.m_currentLevel, _playerProfile.m_playCount);
                        
						// reset new leveled up status and new play count
						_playerProfile.m_newLeveledUp = false;
						// Clearing both flags keeps the same difference from being queued again on
						// the next frame.
						_playerProfile.m_newPlayCount = false;
					}
					else if(_pendingNewUnlockedGesturePattern.Count > 0)
					{
						// A missing loading HUD is treated as not loading.
						if(_loadingSceneHUD == null || !_loadingSceneHUD.m_isLoading)
						{
							if(!_popupManager.IsShowAnyPopup() && !_alreadyShowNotice)
							{
								GesturePattern gesturePattern   = _pendingNewUnlockedGesturePattern[0];
								string trickName                = GameLocalizationManager.GetTranslateText(gesturePattern.name);
                                
								Debug.Log(" Name = " + gesturePattern.name + "   Localized = " + GameLocalizationManager.GetTranslateText(gesturePattern.name));
								_popupManager.ShowPopup(typeof(TrickGetPopUp), trickName, -1f, _pendingNewUnlockedGesturePattern[0]);
								_pendingNewUnlockedGesturePattern.RemoveAt(0);
								// Three-second gap before the next queued trick can be shown.
								_delayLeft = 3;
							}
						}
					}
					else
					{
						// Only reached when no flags are set and the queue is empty; from then on
						// Update does nothing.
						_alreadyShowNotice = true;
					}
				}
		}
	}
}

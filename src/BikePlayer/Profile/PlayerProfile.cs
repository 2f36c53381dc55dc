/*
 * One player's profile as the backend keeps it. The local player's profile logs in with LogIn,
 * which registers the login and loads the whole document; other players' profiles are loaded
 * through ProfileManager with the local player's credentials. Every load raises
 * me_onFinishLoadProfileAWS, DONE with the parts loaded or FAILED with the error. SaveProfile
 * posts the document back, and LogOut unregisters the login and raises me_onUnloadedProfileAWS.
 * Hearts come back one every HEART_REFILL_SECONDS after the last refill, up to MAX_HEART.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Fenrivel.AWS;
using MiniJSON;

namespace Fenrivel.BikePlayer.Profile {
	/// <summary>
	/// err is null on success. awsDataStatus holds the parts that load asked for, or NONE when it
	/// failed.
	/// </summary>
	public delegate void D_OnFinishLoadProfileAWS(string err, EProfileAWSDataFlag awsDataStatus, EProfileLoadingFlag loadingStatus, PlayerProfile playerProfile);
	public delegate void D_OnUnloadedProfileAWS(PlayerProfile playerProfile);

	/// <summary>
	/// _document holds the last loaded document, and WriteDocument edits it in place. Keys this
	/// class does not write, such as loginBonus, are therefore posted back by SaveProfile as they
	/// were loaded.
	/// </summary>
	public class PlayerProfile {
		public const int MAX_HEART = 5;
		/// <summary>
		/// A heart comes back every 600 s, which is ten minutes.
		/// </summary>
		public const int HEART_REFILL_SECONDS = 600;
		private const EProfileAWSDataFlag ALL_DATA = EProfileAWSDataFlag.CHARACTER_INFO | EProfileAWSDataFlag.ESKIN_SET;

		#region private members
		private readonly AWSElasticBeanStalk _elasticBeanStalk;
		/// <summary>
		/// Only LogIn sets the token, and LogOut nulls it. Other players' profiles load with their
		/// requester's credentials instead.
		/// </summary>
		private string _accessToken;
		private Dictionary<string, object> _document = new Dictionary<string, object>();
		/// <summary>
		/// This holds each character's look, keyed by character name.
		/// </summary>
		private Dictionary<string, Dictionary<EModelCategory, CustomSerializeInfo>> _characterInfo = new Dictionary<string, Dictionary<EModelCategory, CustomSerializeInfo>>();
		private DateTime _heartRefillTime;
		#endregion

		public event D_OnFinishLoadProfileAWS me_onFinishLoadProfileAWS;
		public event D_OnUnloadedProfileAWS me_onUnloadedProfileAWS;

		public PlayerProfile(AWSElasticBeanStalk elasticBeanStalk) : this(elasticBeanStalk, null) {
		}

		public PlayerProfile(AWSElasticBeanStalk elasticBeanStalk, string userID) {
			_elasticBeanStalk = elasticBeanStalk;
			m_userID = userID;
			Clear();
		}

		#region public properties
		public string m_userID { get; private set; }
		public bool m_isLogIn { get; private set; }
		public EProfileAWSDataFlag m_loadedData { get; private set; }
		public EProfileLoadingFlag m_loadingStatus { get; private set; }
		public string m_currentCharacter { get; private set; }
		public int m_currentLevel { get; set; }
		public int m_playCount { get; set; }
		public bool m_newLeveledUp { get; set; }
		public bool m_newPlayCount { get; set; }
		public int m_heartCount { get; private set; }
		public string m_bonusTypeName { get; private set; }
		public Dictionary<string, int> m_loginBonusDict { get; private set; }
		public HashSet<string> m_skinSet { get; private set; }

		/// <summary>
		/// The current character's look, or null when it has none.
		/// </summary>
		public Dictionary<EModelCategory, CustomSerializeInfo> m_currentSerializeInfo {
			get {
				Dictionary<EModelCategory, CustomSerializeInfo> info = null;
				if(m_currentCharacter != null) {
					_characterInfo.TryGetValue(m_currentCharacter, out info);
				}
				return info;
			}
		}

		/// <summary>
		/// The result turns negative when a heart is overdue and RefillHearts has not run. For
		/// example, a refill time 700 s ago gives -100 s.
		/// </summary>
		public TimeSpan m_timeLeftTillNextHeart {
			get { return _heartRefillTime.AddSeconds(HEART_REFILL_SECONDS) - DateTime.UtcNow; }
		}
		#endregion

		#region public methods
		/// <summary>
		/// The id and token are stored before sending so that GetCredentialQuery carries them.
		/// Success continues into Load(this, ALL_DATA), which sets m_isLogIn. A failure ends in
		/// FAILED with m_isLogIn still false.
		/// </summary>
		public void LogIn(string userID, string accessToken) {
			m_userID = userID;
			_accessToken = accessToken;
			_elasticBeanStalk.SendCommand("/registerLogin", GetCredentialQuery(), null, (AWSElasticReponse response) => {
				if(response.m_error != null) {
					FinishLoad(response.m_error, EProfileAWSDataFlag.NONE);
				} else {
					Load(this, ALL_DATA);
				}
			});
		}

		public void LogOut() {
			// The query is built before the token is nulled, so the request still carries it.
			// There is no callback, and Clear runs without waiting. m_userID survives, since Clear
			// does not reset it.
			_elasticBeanStalk.SendCommand("/unregisterLogin", GetCredentialQuery(), null, null);
			_accessToken = null;
			Clear();
			if(me_onUnloadedProfileAWS != null) {
				me_onUnloadedProfileAWS(this);
			}
		}

		/// <summary>
		/// Loads the given parts of this profile's document, asking with the requester's login.
		/// </summary>
		public void Load(PlayerProfile requester, EProfileAWSDataFlag dataFlag) {
			// LOADING stops ProfileManager from starting a second load of the same profile.
			m_loadingStatus = EProfileLoadingFlag.LOADING;
			Dictionary<string, string> query = requester.GetCredentialQuery();
			// The credentials are the requester's, while the target is this profile's id.
			query["targetUserID"] = m_userID;
			_elasticBeanStalk.SendCommand("/loadProfile", query, null, (AWSElasticReponse response) => {
				// document stays null on a transport error or when the text is not a JSON object.
				Dictionary<string, object> document = response.m_error == null ? Json.Deserialize(response.m_text) as Dictionary<string, object> : null;
				if(document == null) {
					FinishLoad(response.m_error ?? "Invalid profile document", EProfileAWSDataFlag.NONE);
					return;
				}
				ReadDocument(document, dataFlag);
				// Only a profile loading its own document marks itself logged in.
				if(requester == this) {
					m_isLogIn = true;
				}
				FinishLoad(null, dataFlag);
			});
		}

		public void SetCustomSerializeInfoDict(string character, Dictionary<EModelCategory, CustomSerializeInfo> customSerializeInfoDict) {
			_characterInfo[character] = customSerializeInfoDict;
			m_currentCharacter = character;
		}

		/// <summary>
		/// The document is posted with no callback, so a failed save goes unreported here.
		/// </summary>
		public void SaveProfile() {
			WriteDocument();
			byte[] postData = Encoding.UTF8.GetBytes(Json.Serialize(_document));
			_elasticBeanStalk.SendCommand("/saveProfile", GetCredentialQuery(), postData, null);
		}

		/// <summary>
		/// Both the in-memory bonuses and the document's loginBonus are emptied, so the next
		/// SaveProfile posts an empty loginBonus. m_bonusTypeName is left unchanged.
		/// </summary>
		public void OnFinishedShowDailyBonus() {
			m_loginBonusDict.Clear();
			_document["loginBonus"] = new Dictionary<string, object>();
		}

		public bool IsHeartAtMax() {
			return m_heartCount >= MAX_HEART;
		}

		/// <summary>
		/// Adds the hearts that have come back since the last refill.
		/// </summary>
		public void RefillHearts() {
			// Elapsed time is truncated to whole hearts. For example, 1500 s and 2 hearts give
			// refilled 2, so hearts reach 4 and the refill time moves forward 1200 s, keeping the
			// extra 300 s toward the next heart. When hearts reach MAX_HEART, the refill time
			// restarts from now.
			int refilled = (int)((DateTime.UtcNow - _heartRefillTime).TotalSeconds / HEART_REFILL_SECONDS);
			m_heartCount = Math.Min(MAX_HEART, m_heartCount + refilled);
			_heartRefillTime = IsHeartAtMax() ? DateTime.UtcNow : _heartRefillTime.AddSeconds(refilled * HEART_REFILL_SECONDS);
		}
		#endregion

		#region private methods
		private Dictionary<string, string> GetCredentialQuery() {
			return new Dictionary<string, string>() {
				{ "userID", m_userID },
				{ "accessToken", _accessToken },
			};
		}

		/// <summary>
		/// Clear leaves m_userID, _accessToken, m_newLeveledUp and m_newPlayCount untouched.
		/// </summary>
		private void Clear() {
			m_isLogIn = false;
			m_loadedData = EProfileAWSDataFlag.NONE;
			m_loadingStatus = EProfileLoadingFlag.NONE;
			m_currentCharacter = null;
			m_currentLevel = 0;
			m_playCount = 0;
			m_heartCount = 0;
			_heartRefillTime = DateTime.UtcNow;
			m_bonusTypeName = null;
			m_loginBonusDict = new Dictionary<string, int>();
			m_skinSet = new HashSet<string>();
			_characterInfo.Clear();
			_document = new Dictionary<string, object>();
		}

		private void FinishLoad(string err, EProfileAWSDataFlag dataFlag) {
			m_loadingStatus = err == null ? EProfileLoadingFlag.DONE : EProfileLoadingFlag.FAILED;
			// Flags accumulate across loads and are cleared only by Clear. On failure, NONE is
			// OR'ed in, which adds nothing.
			m_loadedData |= dataFlag;
			if(me_onFinishLoadProfileAWS != null) {
				me_onFinishLoadProfileAWS(err, dataFlag, m_loadingStatus, this);
			}
		}

		private static int GetInt(Dictionary<string, object> dict, string key) {
			object value;
			// A missing key or a null value gives 0. Convert.ToInt32 accepts any numeric type the
			// JSON parser produced.
			return dict.TryGetValue(key, out value) && value != null ? Convert.ToInt32(value) : 0;
		}

		/// <summary>
		/// Level, play count, hearts, refill time and login bonus are read on every load. Skins and
		/// looks are replaced only when their flag is asked for; otherwise the earlier values stay.
		/// </summary>
		private void ReadDocument(Dictionary<string, object> document, EProfileAWSDataFlag dataFlag) {
			_document = document;
			m_currentLevel = GetInt(document, "level");
			m_playCount = GetInt(document, "playCount");
			m_heartCount = GetInt(document, "hearts");
			// A missing heartRefillTime reads as 0, the Unix epoch. The next RefillHearts then
			// counts enough elapsed time to fill hearts to MAX_HEART.
			_heartRefillTime = DateTimeOffset.FromUnixTimeSeconds(GetInt(document, "heartRefillTime")).UtcDateTime;
			m_bonusTypeName = null;
			m_loginBonusDict = new Dictionary<string, int>();
			object loginBonus;
			if(document.TryGetValue("loginBonus", out loginBonus) && loginBonus is Dictionary<string, object>) {
				Dictionary<string, object> loginBonusDict = (Dictionary<string, object>)loginBonus;
				// Bonuses are read only when a type is present, and then "bonus" must be an
				// object.
				if(loginBonusDict.ContainsKey("type")) {
					m_bonusTypeName = (string)loginBonusDict["type"];
					foreach(KeyValuePair<string, object> bonus in (Dictionary<string, object>)loginBonusDict["bonus"]) {
						m_loginBonusDict[bonus.Key] = Convert.ToInt32(bonus.Value);
					}
				}
			}
			if((dataFlag & EProfileAWSDataFlag.ESKIN_SET) > 0) {
				m_skinSet = new HashSet<string>();
				object skinSet;
				if(document.TryGetValue("skinSet", out skinSet) && skinSet is List<object>) {
					foreach(object skin in (List<object>)skinSet) {
						m_skinSet.Add((string)skin);
					}
				}
			}
			if((dataFlag & EProfileAWSDataFlag.CHARACTER_INFO) > 0) {
				_characterInfo.Clear();
				object character;
				// A currentCharacter value that is not a string becomes null.
				m_currentCharacter = document.TryGetValue("currentCharacter", out character) ? character as string : null;
				object characterInfo;
				if(document.TryGetValue("characterInfo", out characterInfo) && characterInfo is Dictionary<string, object>) {
					foreach(KeyValuePair<string, object> characterLook in (Dictionary<string, object>)characterInfo) {
						Dictionary<EModelCategory, CustomSerializeInfo> look = new Dictionary<EModelCategory, CustomSerializeInfo>();
						foreach(KeyValuePair<string, object> modelLook in (Dictionary<string, object>)characterLook.Value) {
							// Category names go through Enum.Parse, which throws on a name
							// EModelCategory does not define.
							look[(EModelCategory)Enum.Parse(typeof(EModelCategory), modelLook.Key)] = CustomSerializeInfo.FromDictionary((Dictionary<string, object>)modelLook.Value);
						}
						_characterInfo[characterLook.Key] = look;
					}
				}
			}
		}

		private void WriteDocument() {
			_document["level"] = m_currentLevel;
			_document["playCount"] = m_playCount;
			_document["hearts"] = m_heartCount;
			// The refill time is kept as Unix seconds, the same form ReadDocument reads back.
			_document["heartRefillTime"] = new DateTimeOffset(_heartRefillTime).ToUnixTimeSeconds();
			_document["skinSet"] = new List<string>(m_skinSet);
			_document["currentCharacter"] = m_currentCharacter;
			Dictionary<string, object> characterInfo = new Dictionary<string, object>();
			foreach(KeyValuePair<string, Dictionary<EModelCategory, CustomSerializeInfo>> characterLook in _characterInfo) {
				Dictionary<string, object> look = new Dictionary<string, object>();
				foreach(KeyValuePair<EModelCategory, CustomSerializeInfo> modelLook in characterLook.Value) {
					look[modelLook.Key.ToString()] = modelLook.Value.ToDictionary();
				}
				characterInfo[characterLook.Key] = look;
			}
			_document["characterInfo"] = characterInfo;
		}
		#endregion
	}
}

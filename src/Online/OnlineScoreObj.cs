/*
 * Holds one leaderboard entry as an immutable value: score, rank, user ID, name and profile
 * picture are set only by the constructor and read through getters. Each CloneWith method builds a
 * new entry that copies every field but one, so the caller must keep the returned value.
 */
using UnityEngine;

namespace Fenrivel.Online
{
	public struct OnlineScoreObj
	{
		private int _score;
		private int _rank;
		private string _userID;
		private string _userName;
		private Texture2D _profilePicture;

		/// <summary>
		/// Argument order is score, then rank, then ID, name and picture, and the clone methods
		/// pass them in that order.
		/// </summary>
		public OnlineScoreObj(int score, int rank, string userID, string userName, Texture2D profilePicture)
		{
			_rank = rank;
			_score = score;
			_userID = userID;
			_userName = userName;
			_profilePicture = profilePicture;
		}

		public int m_score
		{
			get
			{
				return _score;
			}
		}

		public int m_rank
		{
			get
			{
				return _rank;
			}
		}

		public string m_userID
		{
			get
			{
				return _userID;
			}
		}

		public string m_userName
		{
			get
			{
				return _userName;
			}
		}

		public Texture2D m_profilePicture
		{
			get
			{
				return _profilePicture;
			}
		}

		public OnlineScoreObj CloneWithNewUserName(string userName)
		{
			return new OnlineScoreObj(_score, _rank, _userID, userName, _profilePicture);
		}

		public OnlineScoreObj CloneWithNewProfilePicture(Texture2D newProfilePicture)
		{
			return new OnlineScoreObj(_score, _rank, _userID, _userName, newProfilePicture);
		}

		public OnlineScoreObj CloneWithNewScore(int newScore)
		{
			return new OnlineScoreObj(newScore, _rank, _userID, _userName, _profilePicture);
		}

		public OnlineScoreObj CloneWithNewRank(int newRank)
		{
			return new OnlineScoreObj(_score, newRank, _userID, _userName, _profilePicture);
		}
	}
}

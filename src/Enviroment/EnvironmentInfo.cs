/*
 * Plain data holders for environment layout. A pattern info carries a number and a list of
 * entries, each giving a block category, its duration, turning, difficulty, score, trick limit and
 * action counts. EnvironmentInfo maps block categories to integer ratios.
 */
using UnityEngine;
using System.Collections.Generic;
using Fenrivel.Level;

namespace Fenrivel.Enviroment {
	public class EnvironmentPatternInfo {
		public int     m_patternNumber = 0;
		public List<PatternInfoEntry> m_patternEntryList = null;
		public EnvironmentPatternInfo()
		{
			m_patternNumber = 0;
			// The list is created empty, so callers can add entries without a null check.
			m_patternEntryList = new List<PatternInfoEntry>();
		}

		public struct PatternInfoEntry {
			public enum EActionTypes {
				AT_NONE,
				AT_JUMP
			}
			public BlockInfo.EBlockCategory m_categoryType;
			public float                    m_duration;
			public float                    m_turning;
			public int                      m_difficultyLevel;
			public int                      m_score;
			public int                      m_trickPerformMax;
			/// <summary>
			/// Stays null in a default-built entry until a dictionary is assigned.
			/// </summary>
			public Dictionary<EActionTypes, int> m_actions;
		}
	}

	public class EnvironmentInfo {

		public EnvironmentInfo() {
			m_environmentRandomMap = new Dictionary<BlockInfo.EBlockCategory, int>();
		}

		public BlockInfo.EBlockCategory m_environmentCategory { get; set; }
		public Dictionary<BlockInfo.EBlockCategory,int> m_environmentRandomMap { get; set; }

		public void AddNewEnvironmentInfo(BlockInfo.EBlockCategory category, int ratio) {
			// Dictionary.Add throws ArgumentException when the category is already present, so
			// each category can be added only once.
			m_environmentRandomMap.Add(category, ratio);
		}
				
	}
}

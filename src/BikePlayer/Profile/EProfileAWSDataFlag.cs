/*
 * Parts of a profile's backend document: the characters' looks and the owned skins.
 */
using System;

namespace Fenrivel.BikePlayer.Profile {
	[Flags]
	public enum EProfileAWSDataFlag {
		NONE = 0,
		CHARACTER_INFO = 1 << 0,
		ESKIN_SET = 1 << 1,
	}
}

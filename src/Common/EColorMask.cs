/*
 * Colour channels of a mask texture as byte-sized bits; an element's mask colour byte holds the
 * channels it can be painted in.
 */
using System;

namespace Fenrivel {
[Flags]
public enum EColorMask : byte {
	NONE = 0,
	PRIMARY = 1 << 0,
	SECONDARY = 1 << 1,
	TERTIARY = 1 << 2,
}
}

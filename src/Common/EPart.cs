/*
 * Customizable parts as bits, with one mask for the rider's parts and one for the bike's.
 */
using System;

namespace Fenrivel {
[Flags]
public enum EPart {
	NONE = 0,
	HEAD = 1 << 0,
	BODY = 1 << 1,
	LEGS = 1 << 2,
	FRAME = 1 << 3,
	WHEELS = 1 << 4,
	HUMANOID_ALL = HEAD | BODY | LEGS,
	BIKE_ALL = FRAME | WHEELS,
}
}

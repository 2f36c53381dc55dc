/*
 * The two customizable models of a player: the bike and the rider.
 */
namespace Fenrivel {
public enum EModelCategory {
	BIKE,
	HUMANOID,
}
}

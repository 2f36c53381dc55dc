/*
 * Which model a customization element belongs to: one of the two riders or the bike.
 */
namespace Fenrivel {
public enum EModelType {
	MALE,
	FEMALE,
	BIKE,
}
}

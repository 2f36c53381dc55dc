/*
 * Namespaces of the player's network, utility and world-map code, which the scripts here import
 * and whose classes are not part of these sources.
 */
namespace Fenrivel.BikePlayer.Network {
}

namespace Fenrivel.BikePlayer.Utility {
}

namespace Fenrivel.BikePlayer.WorldMap {
}

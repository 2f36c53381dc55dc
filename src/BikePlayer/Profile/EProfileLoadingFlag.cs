/*
 * Where a profile's load from the backend stands.
 */
namespace Fenrivel.BikePlayer.Profile {
	public enum EProfileLoadingFlag {
		NONE,
		LOADING,
		DONE,
		FAILED,
	}
}

/*
 * Stand-in for the JsonFx library, for running the game's scripts outside the engine. The
 * scripts only import the namespace JsonFx.Json, so it holds no working member.
 */
namespace JsonFx.Json {
	internal static class JsonFxNamespace {
	}
}

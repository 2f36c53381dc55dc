// Stand-in for the Unity engine's scripting API, written for running the game's scripts outside
// the engine. An audio source that only keeps its state; nothing is heard.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public float volume { get; set; } = 1f;
		public bool mute { get; set; }
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}
}

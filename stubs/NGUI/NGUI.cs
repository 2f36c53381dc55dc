// Stand-in for the NGUI user-interface library, written for running the game's scripts outside
// the Unity engine. Labels and sprites only hold their state; UICamera.Click delivers a click.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = "";
}

public class UISprite : MonoBehaviour
{
	public string spriteName;

	/// <summary>There is no atlas: every sprite is a blank 64x64 image.</summary>
	public void MakePixelPerfect() { transform.localScale = new Vector3(64f, 64f, 1f); }
}

public class UITweener : MonoBehaviour { }

public class IgnoreTimeScale : MonoBehaviour
{
	private float _lastTime;
	private bool _hasTime;

	/// <summary>Real seconds since the previous call (0 on the first), whatever Time.timeScale.</summary>
	protected float UpdateRealTimeDelta()
	{
		float now = Time.realtimeSinceStartup;
		float delta = _hasTime ? now - _lastTime : 0f;
		_lastTime = now;
		_hasTime = true;
		return delta;
	}
}

public class UICamera : MonoBehaviour
{
	/// <summary>Layer mask of the objects that receive UI events; EngineHost.Reset sets it back to -1.</summary>
	public static int eventReceiverMask = -1;

	/// <summary>Sends OnClick to an active object whose layer is in the mask.</summary>
	public static bool Click(GameObject go)
	{
		if (go == null || !go.activeInHierarchy || (eventReceiverMask & (1 << go.layer)) == 0) return false;
		go.SendMessage("OnClick");
		return true;
	}
}

/*
 * Advances a ParticleSystem by hand each frame with the delta from UpdateRealTimeDelta, so its
 * motion does not depend on the time scale.
 */
using UnityEngine;

namespace Fenrivel.Particles
{
	public class ParticleIgnoreTimeScale : IgnoreTimeScale
	{
		public bool m_prewarm;
		private ParticleSystem _particle;
		
		// Use this for initialization
		private void Start ()
		{
			_particle = GetComponent<ParticleSystem>();
			_particle.playOnAwake = false;

			if(m_prewarm)
			{
				// Restarts and fast-forwards one start lifetime, so the effect appears already
				// full.
				_particle.Simulate(_particle.startLifetime, true, true);
			}
		}
		
		// Update is called once per frame
		private void Update ()
		{
			float fGameTime = UpdateRealTimeDelta();
			_particle.Simulate (fGameTime, true, false);
		}
	}
}

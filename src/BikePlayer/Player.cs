/*
 * The rider's state that scene effects read: height above the ground, speed and the speed the
 * level counts as its minimum.
 */
using UnityEngine;

namespace Fenrivel.BikePlayer {
	public class Player : MonoBehaviour {
		public float m_HeightFromGround;
		public float m_Speed;
		public float m_minimumSpeed = 1f;
	}
}

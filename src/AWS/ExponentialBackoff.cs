/*
 * Binary exponential backoff: each call counts one more collision, up to maxCollisionth, and
 * returns a delay of a random whole number of time slots from 0 to 2^collisions - 1.
 */
using UnityEngine;

namespace Fenrivel.AWS {
	public class ExponentialBackoff {
		private readonly int _maxCollisionth;
		private readonly float _collisionTimeSlot;
		private int _collisionCount;

		public ExponentialBackoff(int maxCollisionth, float collisionTimeSlot) {
			_maxCollisionth = maxCollisionth;
			_collisionTimeSlot = collisionTimeSlot;
			_collisionCount = 0;
		}

		public float IncreaseCollisionAndGetDelay() {
			if(_collisionCount < _maxCollisionth) {
				_collisionCount++;
			}
			int slotCount = Random.Range(0, 1 << _collisionCount);
			return slotCount * _collisionTimeSlot;
		}
	}
}

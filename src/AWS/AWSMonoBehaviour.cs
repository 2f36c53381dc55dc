/*
 * Empty MonoBehaviour base type with no members of its own.
 */
using UnityEngine;

namespace Fenrivel.AWS {
	public class AWSMonoBehaviour : MonoBehaviour {

	}
}

/*
 * Empty singleton component with no members of its own.
 */
using UnityEngine;

namespace Gameplay {
	public class GlobalGameControllerBehaviour : MonoBehaviourSingleton<GlobalGameControllerBehaviour> {

	}
}

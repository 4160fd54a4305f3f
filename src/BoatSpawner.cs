using UnityEngine;

/// <summary>
/// A boat lane: boats start at waypoint 0 and sail through the rest in order.
/// </summary>
public class BoatSpawner : MonoBehaviour
{
	public Transform[] waypoints;
}

/*
 * Touched is an empty hook; calling it has no effect.
 */
using UnityEngine;

public class TouchableGameObject : MonoBehaviour
{
	public void Touched()
	{
	}
}

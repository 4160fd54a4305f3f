/*
 * Logs one of six lunch choices, picked at random when the object starts.
 */
using UnityEngine;

public class LunchDecider : MonoBehaviour
{
	int r;
	
	// Use this for initialization
	void Start ()
	{
		// The int overload excludes 6, so r is 0 through 5, one value per case.
		r = Random.Range(0,6);
		switch(r) {
		case 0:
			Debug.Log("Subway for lunch today");
			break;
		case 1:
			Debug.Log("Burger Fuel for lunch today");
			break;
		case 2:
			Debug.Log("Food Court for lunch today");
			break;
		case 3:
			Debug.Log("Mexicali for lunch today");
			break;
		case 4:
			Debug.Log("Something new for lunch today");
			break;
		case 5:
			Debug.Log("Newton takeway for lunch today");
			break;
		}
	}
}

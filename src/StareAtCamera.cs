using UnityEngine;

public class StareAtCamera : MonoBehaviour
{
	public Transform tCamera;
	
	// Use this for initialization
	void Start ()
	{
		tCamera = Camera.main.GetComponent<Transform>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		Vector3 euler = transform.eulerAngles;
		// Copies only the camera's yaw; the object keeps its own pitch and roll.
		transform.eulerAngles = new Vector3(euler.x, tCamera.eulerAngles.y, euler.z);
	}
}

/*
 * Moves a boat along its BoatSpawner's waypoints at a random speed, one straight segment at a
 * time, and plays the sink animation after the last segment; StopMoving freezes it where it is.
 */
using UnityEngine;

public class MobBoat : MonoBehaviour
{
	public Animator animator;
	public int minSpeed;
	public int maxSpeed;
	public BoatSpawner spawner;
	
	private float speed;
	private bool isMoving;
	private int currentWaypoint;
	private float journeyLength;
	private float startTime;
	
	// Use this for initialization
	void Start ()
	{
		isMoving = true;
		// Integer Random.Range excludes the top value, so minSpeed 2 and maxSpeed 4 give 20 to 39,
		// that is 2.0 to 3.9 in steps of 0.1.
		speed = Random.Range(minSpeed*10,maxSpeed*10) / 10f;
		
		currentWaypoint = 1;
		
		startTime = Time.time;
		journeyLength = Vector3.Distance(spawner.waypoints[currentWaypoint-1].position,spawner.waypoints[currentWaypoint].position);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(isMoving == true) {
			float distanceCovered = (Time.time - startTime) * speed;
			float fraction = distanceCovered / journeyLength;
			transform.position = Vector3.Lerp(spawner.waypoints[currentWaypoint-1].position,spawner.waypoints[currentWaypoint].position,fraction);
			if(fraction >= 1f) {
				NextWaypoint();
			}
		}
	}
	
	void NextWaypoint()
	{
		currentWaypoint++;
		if(currentWaypoint >= spawner.waypoints.Length) {
			isMoving = false;
			animator.Play("BoatSink");
		} else {
			startTime = Time.time;
			journeyLength = Vector3.Distance(spawner.waypoints[currentWaypoint-1].position,spawner.waypoints[currentWaypoint].position);
			// Turns the boat to the new segment's starting waypoint; the first segment keeps the
			// rotation the boat was spawned with.
			transform.rotation = spawner.waypoints[currentWaypoint-1].rotation;
		}
	}
	
	public void StopMoving()
	{
		isMoving = false;
	}
}

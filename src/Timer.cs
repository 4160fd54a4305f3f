/*
 * Counts down the round, showing whole seconds left and calling GameOverSplash once when the count
 * reaches zero. It also applies temporary time scale changes and later undoes them.
 */
using UnityEngine;

public class Timer : MonoBehaviour
{
	public GameControl gameControl;
	public tk2dTextMesh txtTime;
	public float timeRemaining;
	public bool isRunning;
	
	// Use this for initialization
	void Start ()
	{
		isRunning = false;
	}

	public void Reset()
	{
		Time.timeScale = 1f;
		timeRemaining = 0f;
		txtTime.text = "Time Remaining: 0";
		txtTime.Commit();
	}
	
	public void StartTimer(float totalTime)
	{
		timeRemaining = totalTime;
		isRunning = true;
	}
	
	public void PauseTimer(bool paused)
	{
		isRunning = !paused;
	}
	
	float timeScaleRestore;
	public void SetTimeScale(float scale, float duration)
	{
		Time.timeScale = scale;
		// Time.time runs at the scaled rate, so duration is multiplied by scale to last duration
		// real seconds: scale 2 and duration 5 give 10 game seconds, which pass in 5 real ones.
		timeScaleRestore = Time.time + (duration * scale);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(isRunning == true) {
			timeRemaining -= Time.deltaTime;
			if(timeRemaining <= 0f) {
				timeRemaining = 0f;
				gameControl.GameOverSplash();
				isRunning = false;
			}
			txtTime.text = "Time Remaining: " + (int)timeRemaining;
			txtTime.Commit();
		}
		
		if(timeScaleRestore != -1f && Time.time > timeScaleRestore) {
			timeScaleRestore = -1f;
			Time.timeScale = 1f;
		}
	}
	
	public void RemoveTime(float t)
	{
		// This may go below zero; the next Update while running clamps it to zero and ends the
		// round.
		timeRemaining -= t;	
	}
}

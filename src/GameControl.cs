using UnityEngine;

/// <summary>
/// Starts a round and ends it when the Timer runs out.
/// </summary>
public class GameControl : MonoBehaviour
{
	public Spawner spawner;
	public Timer timer;
	public Score score;
	public GameCenter gameCenter;
	public GameObject objGameOver;
	public float roundTime;
	
	// Use this for initialization
	void Start ()
	{
		// Timer.Start and Spawner.Start clear their isRunning, so this must start after them.
		StartGame();
	}
	
	// Also called by the play-again button.
	public void StartGame()
	{
		score.Reset();
		timer.Reset();
		objGameOver.SetActive(false);
		timer.StartTimer(roundTime);
		spawner.StartSpawner();
	}
	
	public void GameOverSplash()
	{
		spawner.StopSpawner();
		objGameOver.SetActive(true);
		gameCenter.AddScoreForLevel(score.GetScore(), spawner.level);
	}
}

/*
 * Keeps the running score and rewrites the tk2d text, with Commit applying each change, whenever
 * the score is added to or reset.
 */
using UnityEngine;

public class Score : MonoBehaviour
{
	public tk2dTextMesh txtScore;
	
	int score;
	
	// Use this for initialization
	void Start ()
	{
		score = 0;
	}
	
	public void AddScore(int i)
	{
		score += i;
		txtScore.text = "Score: " + score;
		txtScore.Commit();
	}
	
	public int GetScore()
	{
		return score;
	}
	
	public void Reset()
	{
		score = 0;
		txtScore.text = "Score: " + score;
		txtScore.Commit();
	}
}

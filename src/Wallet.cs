/*
 * Holds the player's slime count, loaded from the PlayerPrefs key "slimes" at start (written as 0
 * if absent), and saves and redisplays it on every AddSlimes.
 */
using UnityEngine;

public class Wallet : MonoBehaviour
{
	public tk2dTextMesh txtSlimes;
	
	int slimes;
	
	// Use this for initialization
	void Start ()
	{
		slimes = 0;
		if(!PlayerPrefs.HasKey("slimes")) {
			PlayerPrefs.SetInt("slimes",0);
		} else {
			slimes = PlayerPrefs.GetInt("slimes");
		}
		txtSlimes.text = "" + slimes;
	}
	
	public int GetSlimes()
	{
		return slimes;
	}
	
	public void AddSlimes(int i)
	{
		slimes += i;
		PlayerPrefs.SetInt("slimes",slimes);
		txtSlimes.text = "" + slimes;
	}
}

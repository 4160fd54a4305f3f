/*
 * Runs a level's spawning. On a fixed interval it pops a slime or creeper out of a free hole, and
 * on random intervals it launches a boat along one of the boat routes. Spawning only happens
 * between StartSpawner and StopSpawner, apart from the single mob placed in Start. spawnersActive
 * marks occupied holes and listMobs holds the mobs in them; Mob calls MakeHoleActive to release
 * its hole, and KillAll empties both at once. The level number decides which mob and boat kinds
 * can appear.
 */
using UnityEngine;
using System.Collections.Generic;

public class Spawner : MonoBehaviour
{
	public int level;
	public GameObject[] spawners;
	public BoatSpawner[] boatSpawners;
	bool[] spawnersActive;
	public GameObject[] slimes;
	public GameObject[] enemies;
	public GameObject objBoatCreeper;
	public GameObject objBoatSlime;
	public GameObject objBoatPwrSlow;
	public GameObject objBoatPwrSpeed;
	
	public Material[] creeperTop;
	public Material[] creeperBody;
	
	public float spawnInterval;
	public int minBoatSpawnInterval;
	public int maxBoatSpawnInterval;
	
	float nextSpawnTime;
	float nextBoatSpawnTime;
	bool isRunning;
	List<GameObject> listMobs;
	
	// Use this for initialization
	void Start ()
	{
		listMobs = new List<GameObject>();
		spawnersActive = new bool[spawners.Length];
		for(int i=0; i<spawnersActive.Length; i++) {
			spawnersActive[i] = false;
		}
		
		// Places one mob while isRunning is still false, so a mob is in a hole before StartSpawner
		// is called.
		NewSpawn();
		
		isRunning = false;
		
		if(boatSpawners.Length > 0) {
			nextBoatSpawnTime = Time.time + Random.Range(minBoatSpawnInterval,maxBoatSpawnInterval);
		} else {
			// -1 means there are no boat routes, and Update then never spawns boats.
			nextBoatSpawnTime = -1f;
		}
	}
	
	public void StartSpawner()
	{
		isRunning = true;
	}
		
	public void StopSpawner()
	{
		isRunning = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(isRunning == true) {
			if(Time.time > nextSpawnTime) {
				NewSpawn();
			}
			
			if(nextBoatSpawnTime != -1f && Time.time > nextBoatSpawnTime) {
				NewBoatSpawn();
			}
		}
	}
	
	void NewBoatSpawn()
	{
		int chance = Random.Range(0,100);
		int spawnNum = Random.Range(0,boatSpawners.Length);
		GameObject obj;
		
		// chance is 0 to 99 and the checks run top down. At level 5, a chance of 92 skips the slow
		// boat, which needs level 6, and gives a speed boat. Below level 4 every boat carries a
		// slime.
		if(chance >= 90 && level >= 6) {
			// spawn power slow
			obj = Instantiate(objBoatPwrSlow,boatSpawners[spawnNum].waypoints[0].position,boatSpawners[spawnNum].waypoints[0].rotation) as GameObject;
		} else if(chance >= 80 && level >= 4) {
			// spawn power speed
			obj = Instantiate(objBoatPwrSpeed,boatSpawners[spawnNum].waypoints[0].position,boatSpawners[spawnNum].waypoints[0].rotation) as GameObject;
		} else if(chance >= 40 && level >= 5) {
			// spawn creeper
			obj = Instantiate(objBoatCreeper,boatSpawners[spawnNum].waypoints[0].position,boatSpawners[spawnNum].waypoints[0].rotation) as GameObject;
		} else {
			// spawn slime
			obj = Instantiate(objBoatSlime,boatSpawners[spawnNum].waypoints[0].position,boatSpawners[spawnNum].waypoints[0].rotation) as GameObject;
		}
		obj.transform.parent = boatSpawners[spawnNum].transform;
		MobBoat mobBoat = obj.GetComponent<MobBoat>();
		// This is set before the boat's Start runs, and Start reads this spawner's waypoints.
		mobBoat.spawner = boatSpawners[spawnNum];
		
		nextBoatSpawnTime = Time.time + Random.Range(minBoatSpawnInterval,maxBoatSpawnInterval);
	}
	
	void NewSpawn()
	{
		int chance = Random.Range(0,100);
		// Up to 8 random picks are tried and repeats are allowed, so a free hole can be missed;
		// the next attempt then comes after spawnInterval.
		int tries = 0;
		int spawnNum = 0;
		// find an empty spawn location
		do {
			spawnNum = Random.Range(0,spawners.Length);
			tries++;
		} while(spawnersActive[spawnNum] == true && tries < 8);
		if(spawnersActive[spawnNum] == true) {
			// couldnt find any empty holes
			nextSpawnTime = Time.time + spawnInterval;
			return;
		}
		spawnersActive[spawnNum] = true;
		if(chance >= 80) {
			// Spawn Creeper:
			GameObject obj;
	
			obj = Instantiate(enemies[0],spawners[spawnNum].transform.position,enemies[0].transform.rotation) as GameObject;
			obj.transform.parent = spawners[spawnNum].transform;
			obj.rigidbody.AddForce(new Vector3(0f,500f,0f));
			Mob mob = obj.GetComponent<Mob>();
			mob.SetHole(spawnNum);
			mob.SetSpawner(this);
			listMobs.Add(obj);
		} else {
			int slimeIndex = 0;
			// For chance below 80, a chance of 61 to 79 gives slimes[2] from level 7; otherwise 41
			// to 79 gives slimes[1] from level 2, and the rest give slimes[0]. For example, level
			// 3 with chance 65 gives slimes[1].
			if(chance > 60 && level >= 7) {
				slimeIndex = 2;
			} else if(chance > 40 && level >= 2) {
				slimeIndex = 1;
			}
			GameObject obj = Instantiate(slimes[slimeIndex],spawners[spawnNum].transform.position,spawners[spawnNum].transform.rotation) as GameObject;
			obj.transform.parent = spawners[spawnNum].transform;
			obj.rigidbody.AddForce(new Vector3(0f,600f,0f));
			Mob mob = obj.GetComponent<Mob>();
			mob.SetHole(spawnNum);
			mob.SetSpawner(this);
			listMobs.Add(obj);
		}
		
		nextSpawnTime = Time.time + spawnInterval;
	}
	
	public void KillAll()
	{
		Debug.Log(listMobs.Count + " mobs alive.");
		for(int i=0; i<listMobs.Count; i++) {
			Mob mob = listMobs[i].GetComponent<Mob>();
			// KillSlime and KillCreeper destroy the mob without calling MakeHoleActive, so the
			// hole is freed here and the list is cleared after the loop.
			spawnersActive[mob.holeNumber] = false;
			if(mob.type == 0) {
				mob.KillSlime();
			} else {
				mob.KillCreeper();
			}
		}
		listMobs.Clear();
	}
	
	public void MakeHoleActive(int i, GameObject mob)
	{
		// Frees hole i only while the mob is tracked, so a dying mob that leaves again cannot free
		// the hole once a new mob fills it.
		if(listMobs.Remove(mob) == true) {
			spawnersActive[i] = false;
		}
	}
}

/*
 * Drives the example's scene through xUnit facts, going through the same LoadScene and Run that
 * the program uses. Load empties and rebuilds the scene, seeds Random with the level so spawns
 * repeat, sends console output into log, and runs the first frame so every Start has run and the
 * round is going. Tap sends a command at an object's position, and Until runs frames until a
 * search finds something. Assertions read texts, the timer, Engine.objects, the log and the
 * play-games boards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

// The engine stand-in is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test loads the example's scene as the program does and drives it through frames, input and
// public calls, reading the result off the game's own objects.
public class GameTests
{
	/// <summary>
	/// Console output and Debug.Log both land here once Load has redirected the console; xUnit
	/// makes a new instance, and so a new log, for each test.
	/// </summary>
	StringWriter log = new StringWriter();
	
	GameControl Load(int level, float spawnInterval = 1f)
	{
		Console.SetOut(log);
		UnityEngine.Random.InitState(level);
		GameControl game = Program.LoadScene(level);
		// The interval is set before the first frame.
		game.spawner.spawnInterval = spawnInterval;
		Engine.Frame();
		return game;
	}
	
	static void Run(FormattableString command)
	{
		// Invariant formatting keeps decimals such as 4.9 with a dot, which Program.Run parses
		// with invariant culture.
		Program.Run(FormattableString.Invariant(command));
	}
	
	static void Tap(GameObject target, string how = "tap")
	{
		Vector3 p = target.transform.position;
		// The camera is at x 0, y 0, so a screen point equal to the object's world x and y sends
		// the ray straight at it.
		Run($"{how} {p.x} {p.y}");
	}
	
	static List<Mob> HoleMobs()
	{
		// Prefabs are not in Engine.objects, so only live hole mobs are found; riders are left
		// out.
		return Engine.objects.Select(o => o.GetComponent<Mob>()).Where(m => m != null && m.inBoat == false).ToList();
	}
	
	static Mob HoleMob(string tag)
	{
		return HoleMobs().FirstOrDefault(m => m.gameObject.tag == tag);
	}
	
	// Runs frames until find gives something, for at most a minute of play.
	static T Until<T>(Func<T> find) where T : class
	{
		for(int i=0; i<3000 && find() == null; i++) {
			Engine.Frame();
		}
		// After the last frame, find is tried once more, and a null result throws.
		return find() ?? throw new TimeoutException();
	}
	
	static PlayGamesPlatform Games { get { return (PlayGamesPlatform)Social.Active; } }
	
	[Fact]
	public void RoundEndsWithGameOverAndReportsItsScore()
	{
		GameControl game = Load(3);
		// The platform instance persists from test to test, so old boards are cleared first.
		Games.scores.Clear();
		Tap(Until(() => HoleMob("Slime")).gameObject);
		// 31 s is past the 30 s round.
		Run($"wait 31");
		Assert.True(game.objGameOver.activeSelf);
		List<GameObject> before = Engine.objects.ToList();
		Run($"wait 5");
		// No new mob appears in the five seconds after game over.
		Assert.DoesNotContain(Engine.objects.Except(before), o => o.GetComponent<Mob>() != null);
		Assert.NotEqual("Score: 0", game.score.txtScore.text);
		Assert.Equal(game.score.txtScore.text, "Score: " + Games.scores["LEADERBOARD_ID_LEVEL_3"]);
		Assert.Equal(game.score.txtScore.text, "Score: " + Games.scores["LEADERBOARD_ID_OVERALL"]);
	}
	
	[Fact]
	public void SpawnerPlacesOneMobAnIntervalWhileRunningUntilTheHolesAreFull()
	{
		GameControl game = Load(1);
		// After Load's one frame, one mob is in a hole.
		Assert.Single(HoleMobs());
		Run($"wait 1.1");
		Assert.Equal(2, HoleMobs().Count);
		game.spawner.StopSpawner();
		Run($"wait 1");
		Assert.Equal(2, HoleMobs().Count);
		// At 0.02 s the spawner fills a hole every frame, but six holes cap the count.
		Load(1, 0.02f);
		Run($"wait 0.5");
		Assert.Equal(6, HoleMobs().Count);
	}
	
	[Fact]
	public void BoatSailsThroughTheWaypointsInTurnAndSinksAtTheLast()
	{
		GameControl game = Load(1);
		Transform[] waypoints = game.spawner.boatSpawners[0].waypoints;
		MobBoat boat = Until(() => Engine.objects.Select(o => o.GetComponent<MobBoat>()).FirstOrDefault(b => b != null));
		Assert.Equal(waypoints[0].position, boat.transform.position);
		Assert.Equal(waypoints[0].rotation, boat.transform.rotation);
		// The boat turns to waypoint 1's rotation when it reaches that waypoint's position.
		Until(() => boat.transform.rotation.Equals(waypoints[1].rotation) ? boat : null);
		Assert.Equal(waypoints[1].position, boat.transform.position);
		Assert.Null(boat.animator.state);
		Until(() => boat.animator.state);
		Assert.Equal("BoatSink", boat.animator.state);
		Run($"wait 1");
		Assert.Equal(waypoints[2].position, boat.transform.position);
	}
	
	[Fact]
	public void TappingASlimeScoresItsPointsAndFreesItsHole()
	{
		GameControl game = Load(1, 0.02f);
		Run($"wait 0.5");
		Mob slime = HoleMob("Slime");
		Vector3 where = slime.transform.position;
		Tap(slime.gameObject);
		Assert.Equal("Score: 10", game.score.txtScore.text);
		Assert.Contains(Engine.objects, o => o.GetComponent<tk2dTextMesh>()?.text == "+10" && o.transform.position.Equals(where));
		Assert.DoesNotContain(slime.gameObject, Engine.objects);
		Run($"wait 0.2");
		Assert.Contains(HoleMobs(), m => m.holeNumber == slime.holeNumber);
	}
	
	[Fact]
	public void ClickingACreeperCostsFiveSecondsAndSinksItsBoat()
	{
		GameControl game = Load(1, 0.02f);
		Mob creeper = Until(() => HoleMob("Creeper"));
		float before = game.timer.timeRemaining;
		Tap(creeper.gameObject, "click");
		// The click's own frame takes 0.02 s off the clock as well as the 5 s penalty, giving
		// 5.02.
		Assert.Equal(before - 5.02f, game.timer.timeRemaining, 3);
		Assert.Contains(Engine.objects, o => o.GetComponent<tk2dTextMesh>()?.text.Trim() == "-5");
		Assert.Contains("Animation plays on Camera", log.ToString());
		Assert.Equal(creeper.colorHit, creeper.colorMaterials[0].material.color);
		Assert.Equal(creeper.colorHit, creeper.colorMaterials[1].material.color);
		Run($"wait 0.06");
		// The creeper lingers for 0.06 s and is gone by 0.16 s.
		Assert.Contains(creeper.gameObject, Engine.objects);
		Run($"wait 0.1");
		Assert.DoesNotContain(creeper.gameObject, Engine.objects);
		
		// Level 5 is the first level whose tier list includes creeper boats.
		Load(5);
		Mob rider = Until(() => Engine.objects.FirstOrDefault(o => o.tag == "Creeper" && o.GetComponent<Mob>().inBoat == true)).GetComponent<Mob>();
		MobBoat boat = rider.transform.parent.parent.parent.GetComponent<MobBoat>();
		Run($"wait 0.5");
		Tap(rider.gameObject, "click");
		Run($"wait 0.2");
		Vector3 stopped = boat.transform.position;
		Run($"wait 0.5");
		// After the rider is hit, the boat stays put and plays BoatSink.
		Assert.Equal(stopped, boat.transform.position);
		Assert.Equal("BoatSink", boat.animator.state);
	}
	
	[Fact]
	public void PowerUpsSlowOrSpeedTheClockForFiveRealSeconds()
	{
		foreach((string tag, float scale) in new[] { ("pwrSlow", 0.5f), ("pwrSpeed", 2f) }) {
			GameControl game = Load(6);
			GameObject rider = Until(() => Engine.objects.FirstOrDefault(o => o.tag == tag));
			// The round restarts, so the clock doesn't run out during the five-second check after
			// Until's frames.
			game.StartGame();
			Tap(rider);
			Assert.DoesNotContain(rider, Engine.objects);
			float before = game.timer.timeRemaining;
			Run($"wait 4.9");
			// deltaTime is 0.02 times timeScale, so at 0.5 the clock drops 4.9 × 0.5 = 2.45 s.
			Assert.Equal(before - 4.9f * scale, game.timer.timeRemaining, 2);
			Run($"wait 0.2");
			// Past five seconds of frames, the scale is back to normal.
			Assert.Equal(1f, Time.timeScale);
		}
	}
	
	[Fact]
	public void MobsThatFallIntoTheDestroyerAreGoneAndFreeTheirHoles()
	{
		GameControl game = Load(1, 0.02f);
		Run($"wait 0.5");
		game.spawner.StopSpawner();
		// With spawning stopped, three seconds lets every hole mob fall into the Destroyer.
		Run($"wait 3");
		Assert.Empty(HoleMobs());
		game.spawner.StartSpawner();
		Run($"wait 0.5");
		Assert.Equal(6, HoleMobs().Count);
	}
	
	[Fact]
	public void CreeperSkinsAndTheSkin1337CreeperClearingEveryMob()
	{
		GameControl game = Load(1, 0.02f);
		Mob creeper = Until(() => HoleMob("Creeper"));
		creeper.SetSkin(1);
		// Skin 1 picks the materials named with index 1.
		Assert.Equal("Top 1", creeper.colorMaterials[0].material.name);
		Assert.Equal("Body 1", creeper.colorMaterials[1].material.name);
		creeper.SetSkin(1337);
		// Skin 1337 uses the index 2 materials, and tapping that creeper empties every hole.
		Assert.Equal("Top 2", creeper.colorMaterials[0].material.name);
		Tap(creeper.gameObject);
		Assert.Empty(HoleMobs());
		Run($"wait 0.3");
		Assert.Equal(6, HoleMobs().Count);
	}
	
	[Fact]
	public void PopupRisesFadesWithItsClockAndTakesTheCameraYaw()
	{
		Load(1);
		TapControl tap = Engine.objects.First(o => o.name == "TapControl").GetComponent<TapControl>();
		// Instantiate copies the kept-aside prefab, and the copy is in the scene, so it starts and
		// updates.
		GameObject popup = (GameObject)UnityEngine.Object.Instantiate(tap.objTimeLost, new Vector3(1f, 2f, 0f), Quaternion.Euler(10f, 0f, 5f));
		Camera.main.transform.eulerAngles = new Vector3(20f, 30f, 40f);
		Run($"wait 0.1");
		Assert.True(popup.transform.position.y > 2f);
		Assert.Equal(0.6f, popup.GetComponent<tk2dTextMesh>().color.a, 3);
		Assert.Equal(0.6f, popup.GetComponent<StatusEffect>().sprClock.color.a, 3);
		// The popup keeps its own x and z rotation and takes only the camera's y.
		Assert.Equal(new Vector3(10f, 30f, 5f), popup.transform.eulerAngles);
		Run($"wait 0.3");
		Assert.DoesNotContain(popup, Engine.objects);
	}
	
	[Fact]
	public void ScoreAddsAndResets()
	{
		Score score = Load(1).score;
		score.AddScore(10);
		score.AddScore(5);
		Assert.Equal("Score: 15", score.txtScore.text);
		score.Reset();
		Assert.Equal("Score: 0", score.txtScore.text);
	}
	
	[Fact]
	public void TimerRemovesPausesAndEndsTheRoundOnce()
	{
		Timer timer = Load(1).timer;
		timer.RemoveTime(5f);
		// 30 s minus Load's 0.02 s frame minus 5 s gives 24.98.
		Assert.Equal(24.98f, timer.timeRemaining, 3);
		timer.PauseTimer(true);
		Run($"wait 1");
		Assert.Equal(24.98f, timer.timeRemaining, 3);
		timer.PauseTimer(false);
		Run($"wait 1");
		Assert.Equal(23.98f, timer.timeRemaining, 2);
		timer.RemoveTime(30f);
		Run($"wait 2");
		Assert.Equal("Time Remaining: 0", timer.txtTime.text);
		// Frames run on after time hits zero, yet the overall score is saved only once.
		Assert.Single(log.ToString().Split('\n'), l => l.StartsWith("Overall Score saved"));
	}
	
	[Fact]
	public void WalletKeepsItsSlimesWhenTheSceneLoadsAgain()
	{
		Load(1);
		int before = int.Parse(Engine.objects.First(o => o.name == "Wallet").GetComponent<tk2dTextMesh>().text);
		// The wallet count is kept in PlayerPrefs.txt across runs, so the test compares with the
		// count it read first.
		Run($"send Wallet AddSlimes 5");
		Load(1);
		Assert.Equal((before + 5).ToString(), Engine.objects.First(o => o.name == "Wallet").GetComponent<tk2dTextMesh>().text);
	}
	
	[Fact]
	public void PlayGamesSignsInAndKeepsScoresAndAchievements()
	{
		GameCenter center = Load(1).gameCenter;
		Assert.Contains("Authenticated user: " + Environment.UserName, log.ToString());
		center.AddScoreForLevel(900000, 4);
		// Level 10 is expected to log "Score save failed.", while the overall board takes 900001.
		center.AddScoreForLevel(900001, 10);
		Assert.Equal(900000, Games.scores["LEADERBOARD_ID_LEVEL_4"]);
		Assert.Equal(900001, Games.scores["LEADERBOARD_ID_OVERALL"]);
		Assert.Contains("Score save failed.", log.ToString());
		Assert.Contains("Overall Score saved: 900001", log.ToString());
		center.AddAchievement("com.zalberia.slime.achievement.level2");
		center.AddAchievement("first.tap");
		// A known achievement name is mapped to its board id and saved at 100; an unknown one is
		// saved under its own name.
		Assert.Equal(100.0, Games.achievements["ACHIEVEMENT_ID_LEVEL_2"]);
		Assert.Equal(100.0, Games.achievements["first.tap"]);
		Run($"send GameCenter ShowLeaderboardLevel4");
		Assert.EndsWith("LEADERBOARD_ID_LEVEL_4: 900000\n", log.ToString());
	}
	
	[Fact]
	public void ScreenTurnsWithEitherLandscapeOnly()
	{
		Load(1);
		Run($"turn LandscapeRight");
		Assert.Equal(ScreenOrientation.LandscapeRight, Screen.orientation);
		Run($"turn Portrait");
		// A portrait turn leaves the screen as it was.
		Assert.Equal(ScreenOrientation.LandscapeRight, Screen.orientation);
		Run($"turn LandscapeLeft");
		Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
	}
	
	[Fact]
	public void LunchDeciderLogsOneLunch()
	{
		Load(1);
		Assert.Single(log.ToString().Split('\n'), l => l.EndsWith("for lunch today"));
	}
	
	[Fact]
	public void SpawnTiersOpenByLevel()
	{
		List<string> seen = new List<string>();
		foreach(int level in new[] { 1, 2, 4, 5, 6, 7 }) {
			GameControl game = Load(level, 0.02f);
			game.spawner.minBoatSpawnInterval = 0;
			game.spawner.maxBoatSpawnInterval = 1;
			SortedSet<string> kinds = new SortedSet<string>(StringComparer.Ordinal);
			// Each frame spawns a boat and refills a hole; each is noted and cleared.
			for(int i=0; i<300; i++) {
				Engine.Frame();
				foreach(MobBoat boat in Engine.objects.Select(o => o.GetComponent<MobBoat>()).Where(b => b != null).ToList()) {
					kinds.Add(boat.gameObject.name);
					UnityEngine.Object.Destroy(boat.gameObject);
				}
				foreach(Mob mob in HoleMobs()) {
					kinds.Add(mob.gameObject.name + " " + mob.points);
					// Kill frees the hole, so a new mob can fill it on the next frame.
					mob.Kill();
				}
			}
			seen.Add(level + ": " + string.Join(", ", kinds));
		}
		Assert.Equal(new[] {
			"1: Creeper 0, Slime 10, Slime Boat",
			"2: Blue Slime 20, Creeper 0, Slime 10, Slime Boat",
			"4: Blue Slime 20, Creeper 0, Slime 10, Slime Boat, Speed Boat",
			"5: Blue Slime 20, Creeper 0, Creeper Boat, Slime 10, Slime Boat, Speed Boat",
			"6: Blue Slime 20, Creeper 0, Creeper Boat, Slime 10, Slime Boat, Slow Boat, Speed Boat",
			"7: Blue Slime 20, Creeper 0, Creeper Boat, Gold Slime 30, Slime 10, Slime Boat, Slow Boat, Speed Boat" }, seen);
	}
	
	[Fact]
	public void TapOnNothingTaggedOrPastAHundredUnitsChangesNothing()
	{
		GameControl game = Load(1);
		Mob slime = Until(() => HoleMob("Slime"));
		// The first tap meets nothing; the second hits the Destroyer's box, which is not a mob.
		Run($"tap -9 -8");
		Run($"tap 0 -3");
		// 95 more units puts the box's near face at 95 - 0.5 + 10 = 104.5, past the tap's reach.
		slime.transform.position = slime.transform.position + new Vector3(0f, 0f, 95f);
		Tap(slime.gameObject);
		Assert.Contains(slime.gameObject, Engine.objects);
		Assert.Equal("Score: 0", game.score.txtScore.text);
	}
}

// The engine's part, which Unity plays on the phone: builds the scene that the scripts need, with
// blank placeholder art, wires their public fields as the editor would, and runs frames from typed
// commands.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Holds the host side: LoadScene builds one level's scene and wires its fields, and Main runs one
/// frame and then hands each typed line to Run, which turns it into input and frames.
/// </summary>
public static class Program
{
	/// <summary>
	/// The parent is set before the position, so the position given is a world position; the
	/// Transform setter turns it into an offset from the parent.
	/// </summary>
	static GameObject Make(string name, float x, float y, string tag = "Untagged", Transform parent = null)
	{
		GameObject obj = new GameObject(name);
		obj.tag = tag;
		obj.transform.parent = parent;
		obj.transform.position = new Vector3(x, y, 0f);
		return obj;
	}
	
	static tk2dTextMesh Text(GameObject obj, string text)
	{
		tk2dTextMesh mesh = obj.AddComponent<tk2dTextMesh>();
		mesh.text = text;
		return mesh;
	}
	
	static Material[] Materials(string name)
	{
		// Three materials per part are named by index, "Top 0" to "Top 2", so a skin's material
		// can be told by its name; red runs 0, 0.5 and 1 across them.
		return Enumerable.Range(0, 3).Select(i => new Material { name = name + " " + i, color = new Color(i / 2f, 1f, 0f) }).ToArray();
	}
	
	// A tappable creature; riders in boats have no Rigidbody, so they stay seated.
	static Mob MobPrefab(string name, string tag, int type, int points, Spawner spawner, Transform seat = null)
	{
		// When a seat is given, the rider is parented to it and moves with the boat.
		GameObject obj = Make(name, 0f, 0f, tag, seat);
		obj.AddComponent<Collider>();
		Mob mob = obj.AddComponent<Mob>();
		mob.inBoat = seat != null;
		mob.type = type;
		mob.points = points;
		mob.explosion = Make("Explosion", 0f, 0f);
		// The explosion is taken out of the scene at once, so it never gets Start or Update; only
		// its copies would.
		Engine.KeepAside(mob.explosion);
		mob.sounds = new AudioClip[] { new AudioClip { name = "Splat" } };
		mob.colorHit = new Color(1f, 0f, 0f);
		// Only type 1 gets two child renderers, starting on skin 0, so the spawner's material
		// arrays must be filled before this runs, as LoadScene does.
		if(type == 1) {
			mob.colorMaterials = new Renderer[] { Make("Top", 0f, 0.5f, "Untagged", obj.transform).AddComponent<Renderer>(), Make("Body", 0f, 0f, "Untagged", obj.transform).AddComponent<Renderer>() };
			mob.colorMaterials[0].material = spawner.creeperTop[0];
			mob.colorMaterials[1].material = spawner.creeperBody[0];
		}
		// Only a hole mob falls and is kept aside here; a rider stays in its boat prefab and is
		// kept aside with the boat root, since Remove takes children too.
		if(seat == null) {
			obj.AddComponent<Rigidbody>();
			Engine.KeepAside(obj);
		}
		return mob;
	}
	
	// A boat root with MobBoat, over a Boat with the Animator, over a Seat; returns the seat.
	static Transform Boat(string name, out GameObject root)
	{
		root = Make(name, 0f, 0f);
		GameObject boat = Make("Boat", 0f, 0f, "Untagged", root.transform);
		MobBoat mobBoat = root.AddComponent<MobBoat>();
		mobBoat.minSpeed = 2;
		mobBoat.maxSpeed = 4;
		mobBoat.animator = boat.AddComponent<Animator>();
		// Seat, Boat and root are three levels deep, so a rider reaches its MobBoat through
		// transform.parent.parent.parent.
		return Make("Seat", 0f, 0f, "Untagged", boat.transform).transform;
	}
	
	static GameObject Popup(string name)
	{
		GameObject obj = Make(name, 0f, 0f);
		// The text starts empty; the caller keeps the popup aside as a prefab to copy.
		Text(obj, "");
		StatusEffect status = obj.AddComponent<StatusEffect>();
		status.upSpeed = 1f;
		status.alphaSpeed = 2f;
		obj.AddComponent<StareAtCamera>();
		return obj;
	}
	
	// Loads the scene afresh for a level and returns its GameControl, which reaches the rest.
	public static GameControl LoadScene(int level)
	{
		// This must come first, since every object made after it goes into the freshly emptied
		// scene lists.
		Engine.LoadScene();
		GameObject cam = Make("Camera", 0f, 0f, "MainCamera");
		// The camera sits 10 units behind the play plane, so a ray meets a unit box at z 0 after 0
		// - 0.5 + 10 = 9.5 units.
		cam.transform.position = new Vector3(0f, 0f, -10f);
		cam.AddComponent<Camera>();
		cam.AddComponent<Animation>();
		cam.AddComponent<ScreenRotate>();
		
		Spawner spawner = Make("Spawner", 0f, 0f).AddComponent<Spawner>();
		spawner.level = level;
		// Hole x positions run -5, -3, -1, 1, 3, 5.
		spawner.spawners = Enumerable.Range(0, 6).Select(i => Make("Hole " + i, i * 2 - 5, 0f)).ToArray();
		// The wide trigger box under the holes is where falling mobs end up; their overlap raises
		// OnTriggerEnter.
		Collider destroyer = Make("Destroyer", 0f, -3f, "Destroyer").AddComponent<Collider>();
		destroyer.size = new Vector3(20f, 1f, 1f);
		destroyer.isTrigger = true;
		GameObject lane = Make("Lane", 0f, 0f);
		BoatSpawner boatSpawner = lane.AddComponent<BoatSpawner>();
		boatSpawner.waypoints = new Transform[] { Make("Waypoint 0", -8f, 8f, "Untagged", lane.transform).transform, Make("Waypoint 1", 0f, 10f, "Untagged", lane.transform).transform, Make("Waypoint 2", 8f, 8f, "Untagged", lane.transform).transform };
		for(int i=0; i<3; i++) {
			// The waypoints face y = 90, 45 and 0 degrees.
			boatSpawner.waypoints[i].rotation = Quaternion.Euler(0f, 90f - 45f * i, 0f);
		}
		spawner.boatSpawners = new BoatSpawner[] { boatSpawner };
		spawner.creeperTop = Materials("Top");
		spawner.creeperBody = Materials("Body");
		// All three slimes share the tag and type 0, and differ only in name and points: 10, 20
		// and 30.
		spawner.slimes = new GameObject[] { MobPrefab("Slime", "Slime", 0, 10, spawner).gameObject, MobPrefab("Blue Slime", "Slime", 0, 20, spawner).gameObject, MobPrefab("Gold Slime", "Slime", 0, 30, spawner).gameObject };
		spawner.enemies = new GameObject[] { MobPrefab("Creeper", "Creeper", 1, 0, spawner).gameObject };
		GameObject root;
		MobPrefab("Slime", "Slime", 0, 10, spawner, Boat("Slime Boat", out root));
		spawner.objBoatSlime = root;
		MobPrefab("Creeper", "Creeper", 1, 0, spawner, Boat("Creeper Boat", out root));
		spawner.objBoatCreeper = root;
		// Power-up boats carry a plain tagged collider with no Mob.
		Make("Slow", 0f, 0f, "pwrSlow", Boat("Slow Boat", out root)).AddComponent<Collider>();
		spawner.objBoatPwrSlow = root;
		Make("Speed", 0f, 0f, "pwrSpeed", Boat("Speed Boat", out root)).AddComponent<Collider>();
		spawner.objBoatPwrSpeed = root;
		foreach(GameObject boat in new GameObject[] { spawner.objBoatSlime, spawner.objBoatCreeper, spawner.objBoatPwrSlow, spawner.objBoatPwrSpeed }) {
			// Keeping each root aside also takes its boat, seat and rider out of the scene.
			Engine.KeepAside(boat);
		}
		spawner.spawnInterval = 1f;
		spawner.minBoatSpawnInterval = 3;
		spawner.maxBoatSpawnInterval = 6;
		
		GameObject scoreAdded = Popup("ScoreAdded");
		GameObject timeLost = Popup("TimeLost");
		StatusEffect icon = timeLost.GetComponent<StatusEffect>();
		icon.isIcon = true;
		// Only the time-lost popup has a clock sprite as well as text.
		icon.sprClock = Make("Clock", 0f, 0f, "Untagged", timeLost.transform).AddComponent<tk2dSprite>();
		Engine.KeepAside(scoreAdded);
		Engine.KeepAside(timeLost);
		
		GameObject obj = Make("Score", -6f, 6f);
		Score score = obj.AddComponent<Score>();
		score.txtScore = Text(obj, "Score: 0");
		obj = Make("Timer", 0f, 6f);
		Timer timer = obj.AddComponent<Timer>();
		timer.txtTime = Text(obj, "Time Remaining: 0");
		obj = Make("Wallet", 6f, 6f);
		obj.AddComponent<Wallet>().txtSlimes = Text(obj, "0");
		GameCenter gameCenter = Make("GameCenter", 0f, 0f).AddComponent<GameCenter>();
		Make("LunchDecider", 0f, 0f).AddComponent<LunchDecider>();
		TapControl tap = Make("TapControl", 0f, 0f).AddComponent<TapControl>();
		tap.objScoreAdded = scoreAdded;
		tap.objTimeLost = timeLost;
		tap.score = score;
		tap.timer = timer;
		GameObject gameOver = Make("GameOver", 0f, 3f);
		Text(gameOver, "Game Over");
		// Game over stays hidden until GameOverSplash shows it.
		gameOver.SetActive(false);
		
		// Added last, so it starts after the Timer and the Spawner.
		GameControl gameControl = Make("GameControl", 0f, 0f).AddComponent<GameControl>();
		gameControl.spawner = spawner;
		gameControl.timer = timer;
		gameControl.score = score;
		gameControl.gameCenter = gameCenter;
		gameControl.objGameOver = gameOver;
		gameControl.roundTime = 30f;
		// These back-references let the Timer and TapControl reach the round.
		timer.gameControl = gameControl;
		tap.gameControl = gameControl;
		return gameControl;
	}
	
	// Runs one typed command.
	public static void Run(string line)
	{
		// A blank or all-space line gives no words and falls to the empty case.
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch(words.Length == 0 ? "" : words[0]) {
		case "":
			break;
		case "wait":
			// Seconds are turned into 0.02 s frames, for example wait 1.1 gives 55 frames and wait
			// 0.5 gives 25.
			for(int i = (int)Math.Round(float.Parse(words[1]) / 0.02f); i > 0; i--) {
				Engine.Frame();
			}
			break;
		case "tap":
			// The touch lasts for this one frame; Frame clears it at the end.
			Input.touches.Add(new Touch { phase = TouchPhase.Began, position = new Vector2(float.Parse(words[1]), float.Parse(words[2])) });
			Engine.Frame();
			break;
		case "click":
			Input.mouseDown = true;
			Input.mousePosition = new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0f);
			Engine.Frame();
			break;
		case "turn":
			// The name must match a DeviceOrientation member exactly.
			Input.deviceOrientation = Enum.Parse<DeviceOrientation>(words[1]);
			Engine.Frame();
			break;
		case "send":
			// As a UI button would: a public method of a component on the named object.
			foreach(Component part in Engine.objects.First(o => o.name == words[1]).GetComponents<Component>()) {
				MethodInfo method = part.GetType().GetMethod(words[2]);
				if(method != null) {
					// Every parameter gets the third word converted to its type, so AddSlimes 5
					// passes the int 5; a method with no parameters needs no third word.
					object[] args = method.GetParameters().Select(p => Convert.ChangeType(words[3], p.ParameterType)).ToArray();
					method.Invoke(part, args);
					// The first component that has a public method of that name takes the call.
					return;
				}
			}
			throw new MissingMethodException(words[1] + " has no " + words[2]);
		case "look":
			Console.WriteLine("Screen: " + Screen.orientation);
			// Only active objects in the scene are printed, so kept-aside prefabs never show; only
			// those with text or a collider are listed.
			foreach(GameObject obj in Engine.objects.Where(o => o.activeInHierarchy == true).ToList()) {
				tk2dTextMesh text = obj.GetComponent<tk2dTextMesh>();
				if(text != null || obj.GetComponent<Collider>() != null) {
					Vector3 p = obj.transform.position;
					Console.WriteLine(obj.name + " [" + obj.tag + "] " + p.x.ToString("0.0") + " " + p.y.ToString("0.0") + (text == null ? "" : " " + text.text.Trim()));
				}
			}
			break;
		default:
			throw new FormatException("no such command");
		}
	}
	
	// dotnet run --project example -- LEVEL [SEED], then commands on standard input.
	public static void Main(string[] args)
	{
		// Invariant culture makes float.Parse and ToString use a dot, whatever the machine's
		// settings.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		if(args.Length > 1) {
			// With no seed, spawns differ from run to run.
			UnityEngine.Random.InitState(int.Parse(args[1]));
		}
		LoadScene(args.Length > 0 ? int.Parse(args[0]) : 1);
		// The scene starts before anything is typed.
		Engine.Frame();
		string line;
		while((line = Console.ReadLine()) != null) {
			try {
				Run(line);
			} catch(Exception e) {
				// A bad number, a missing word or an unknown command prints the innermost message
				// and the loop goes on; GetBaseException unwraps errors thrown inside Invoke.
				Console.WriteLine("Can't do \"" + line + "\": " + e.GetBaseException().Message);
			}
		}
	}
}

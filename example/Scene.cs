/*
 * Builds the race scene from the game's own components and blank placeholder objects, hands each
 * one the references its fields expect, and then steps the engine one frame so every behaviour has
 * had Awake and Start. After that the host drives the scene through Run. Each text line becomes a
 * button message, an input change, a contact or trigger message sent to the right object, or a
 * wait, and most events are followed by one more frame so the game reacts in its Update. The
 * screens list and the buttons dictionary are filled during construction and are what Show and Run
 * read. Show turns the car, camera, advert and the last GUI pass into text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using RacingGameKit;
using RacingGameKit.RGKCar;
using RacingGameKit.RGKCar.CarControllers;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Does the engine's part: builds the race scene from the game's classes, wired as their fields ask,
/// runs its frames, and delivers touches, tilt and contacts. Art is blank placeholders.
/// </summary>
public class Scene {
	public const float FrameTime = 1 / 60f;

	public readonly Main main;
	public readonly customControl control;
	public readonly RGKCar_Engine car;
	public readonly Collider carCollider;
	public readonly Race_Camera raceCam;
	public readonly Race_Manager raceManager;
	public readonly finishHandler finish;
	public readonly explosionTrigger trigger;
	public readonly DynamicAds advert;
	public readonly Dictionary<string, GameObject> buttons = new Dictionary<string, GameObject> ();
	readonly List<GameObject> screens = new List<GameObject> ();

	/// <summary>Builds the scene and runs its first frame, so every script has started.</summary>
	public Scene () {
		main = new GameObject ("Main").AddComponent<Main> ();
		// Prefabs are taken out of Engine.objects, so they get no frame messages and no
		// FindObjectsOfType call finds them; only clones made with Instantiate enter the frame
		// loop.
		main.audio = Prefab<AudioSource> ("Sound");
		main.explodeSounds = new[] { Clip ("explosion1", 2), Clip ("explosion2", 2.5f) };
		main.raceBlip = Clip ("blip", 0.3f);
		main.raceStart = Clip ("start", 1);
		main.explosions = new[] { Particles ("Explosion1", 1.5f), Particles ("Explosion2", 2) };
		main.smoke = Particles ("Smoke", 5);
		main.spark = Engine.Prefab (new GameObject ("Spark"));
		main.materialList = new[] { new Material { name = "Red" }, new Material { name = "Blue" }, new Material { name = "Yellow" } };

		GameObject player = new GameObject ("Player") { tag = "Player", layer = 14 };
		car = player.AddComponent<RGKCar_Engine> ();
		player.AddComponent<Rigidbody> ();
		carCollider = player.AddComponent<BoxCollider> ();
		main.vehicle = player.AddComponent<mainVehicle> ();
		destructAbleCar damage = player.AddComponent<destructAbleCar> ();
		// Child parents each model to the player, so destroying the player also destroys the three
		// models with it.
		damage.models = new[] { Child ("Model", player), Child ("Model Dented", player), Child ("Model Wrecked", player) };
		RGKCar_C2_FreeDrive freeDrive = player.AddComponent<RGKCar_C2_FreeDrive> ();
		player.AddComponent<Racer_Register> ();
		// Player 2 carries nothing but Racer_Register, which registers a racer in its Start, so
		// the race manager counts a second racer that has no car.
		GameObject player2 = new GameObject ("Player 2");
		player2.AddComponent<Racer_Register> ();

		// The rival is a prefab, so Rivals finds none until code clones it; each clone is a new
		// GameObject appended to Engine.objects, which is why Rivals lists the oldest first.
		GameObject rival = Engine.Prefab (new GameObject ("Rival"));
		AICarHandler otherCar = rival.AddComponent<AICarHandler> ();
		otherCar.engine = rival.AddComponent<RGKCar_Engine> ();
		otherCar.rollBar = rival.AddComponent<RGKCar_SwayBar> ();
		otherCar.carRenderer = rival.AddComponent<Renderer> ();
		rival.AddComponent<Rigidbody> ();
		rival.AddComponent<Racer_Register> ();

		GameObject camera = new GameObject ("Race Camera");
		raceCam = camera.AddComponent<Race_Camera> ();
		main.cam = camera.AddComponent<Camera> ();

		GameObject manager = new GameObject ("Race Manager");
		raceManager = manager.AddComponent<Race_Manager> ();
		// Race_Manager looks up its UI with GetComponent on its own GameObject, so the UI
		// component has to sit on this same object.
		manager.AddComponent<RaceUI_SplitScreen> ();
		raceManager.Player1 = player;
		raceManager.Player2 = player2;

		GameObject controls = Screen ("Controls");
		ScreenShooter shooter = new GameObject ("Screen Shooter").AddComponent<ScreenShooter> ();
		shooter.notIncluded = new[] { controls };
		shooter.forceIncluded = new[] { Screen ("Watermark", false) };

		control = new GameObject ("Game Control").AddComponent<customControl> ();
		control.myCar = car;
		control.raceCam = raceCam;
		control.brakeLight = Screen ("Brake Light");
		control.reverseLight = Screen ("Reverse Light");
		control.controls = controls;
		control.mainMenu = Screen ("Main Menu");
		control.splashScreen = Screen ("Splash Screen");
		control.controlScreen = Screen ("Control Screen");
		control.steeringWheel = Screen ("Steering Wheel");
		control.freeDrive = freeDrive;
		control.speedoMeter = new GameObject ("Speedometer").AddComponent<SpeedometerUI> ();
		control.otherCar = otherCar;
		control.spawnObjects = Enumerable.Range (0, 4).Select (i => SpawnPoint (i)).ToArray ();
		control.screenShot = shooter;
		control.raceManager = raceManager;
		control.startSign = Screen ("Start Sign", false);
		control.startRed = Screen ("Start Red", false);
		control.startYellow = Screen ("Start Yellow", false);
		control.startGreen = Screen ("Start Green", false);
		control.rearMirror = Screen ("Rear Mirror");
		control.delayTimer = new float[] { 10, 8, 6 };

		// Each id becomes a button object with a tk2dButton and a customButton that forwards to
		// control. Run's press, down and up look the button up by this exact id, so an unknown or
		// differently cased name throws KeyNotFoundException out of Run.
		foreach (string id in new[] { "Accel", "Brake", "Steer Left", "Steer Right", "Mirror", "screenshot", "FlipCar", "Camera", "nos", "keypad", "tilt", "Startgame", "more games" }) {
			GameObject button = new GameObject ("Button " + id);
			button.AddComponent<tk2dButton> ();
			customButton forward = button.AddComponent<customButton> ();
			forward.signalTo = control;
			forward.id = id;
			buttons[id] = button;
		}

		finish = new GameObject ("Finish Line").AddComponent<finishHandler> ();
		finish.bestTimeTxt = new GameObject ("Best Time Text").AddComponent<tk2dTextMesh> ();
		trigger = new GameObject ("Explosion Trigger").AddComponent<explosionTrigger> ();
		new GameObject ("In Game").AddComponent<ingameHandler> ();

		GameObject houseAd = new GameObject ("House Advert");
		houseAd.AddComponent<MeshRenderer> ().bounds = new Bounds { size = new Vector3 (2, 1, 0) };
		houseAd.AddComponent<BoxCollider> ();
		advert = houseAd.AddComponent<DynamicAds> ();
		advert.defaultIcon = new Texture2D (128, 128) { name = "default icon" };
		advert.adSlotPrefix = "trackracing";
		advert.autoIncrementAd = true;
		advert.closeButton = Screen ("Close Button", false);
		new GameObject ("Menu Previewer").AddComponent<mainmenuPreviewer> ().raceCam = raceCam;

		// Engine.Frame sends Awake and then Start to every enabled behaviour on an active object
		// before any Update, so everything wired above must already be in place; prefabs and their
		// components are skipped.
		Engine.Frame (FrameTime);
	}

	static T Prefab<T> (string name) where T : Component, new() {
		return Engine.Prefab (new GameObject (name)).AddComponent<T> ();
	}

	static ParticleSystem Particles (string name, float duration) {
		ParticleSystem particles = Prefab<ParticleSystem> (name);
		particles.duration = duration;
		return particles;
	}

	static AudioClip Clip (string name, float length) {
		return new AudioClip { name = name, length = length };
	}

	/// <summary>
	/// Screens are remembered in creation order, which is the order Show lists the active ones in;
	/// passing false starts a screen hidden, so it is listed only after code activates it.
	/// </summary>
	GameObject Screen (string name, bool active = true) {
		GameObject screen = new GameObject (name) { activeSelf = active };
		screens.Add (screen);
		return screen;
	}

	static GameObject Child (string name, GameObject parent) {
		GameObject child = new GameObject (name);
		child.transform.parent = parent.transform;
		return child;
	}

	static SpawnPointItem SpawnPoint (int i) {
		SpawnPointItem spawn = new GameObject ("Spawn Point " + (i + 1)).AddComponent<SpawnPointItem> ();
		// The points alternate sides and step forward: i = 0 gives (-2, 0, 5), i = 1 gives (2, 0,
		// 13), i = 2 gives (-2, 0, 21) and i = 3 gives (2, 0, 29).
		spawn.transform.position = new Vector3 (4 * (i % 2) - 2, 0, 5 + 8 * i);
		return spawn;
	}

	/// <summary>The rivals now in the race, oldest first.</summary>
	public AICarHandler[] Rivals => Object.FindObjectsOfType<AICarHandler> ();

	/// <summary>A private field of a game object, for what the screen would show of it.</summary>
	public static object Field (object target, string name) {
		// A private field is found only if it is declared on the object's own class, not on a base
		// class; a name that matches no field makes GetField return null, and GetValue then throws
		// NullReferenceException.
		return target.GetType ().GetField (name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue (target);
	}

	public void Wait (float seconds) {
		// The count is real seconds divided by FrameTime, rounded: 1 second is 60 frames, 0.5 is
		// 30, and anything up to 1/120 second is no frame at all. Frame scales each step by
		// Time.timeScale, so at a time scale of 0.5 a one-second wait moves Time.time on by only
		// 0.5.
		for (int i = (int) Math.Round (seconds / FrameTime); i > 0; i--) Engine.Frame (FrameTime);
	}

	static Collision Contact (Component target, Collider other, float speed) {
		// The speed becomes the z of relativeVelocity, so its magnitude is the absolute speed; the
		// single contact point sits at the target's position and names other as the collider that
		// was hit.
		return new Collision {
			relativeVelocity = new Vector3 (0, 0, speed),
			contacts = new[] { new ContactPoint { point = target.transform.position, otherCollider = other } }
		};
	}

	/// <summary>Carries out one host event; every event but wait and show is followed by a frame.</summary>
	public void Run (string line) {
		line = line.Trim ();
		// Words are split on single spaces: "hit rival 2 12.5" gives the words hit, rival, 2 and
		// 12.5, and rest is "rival 2 12.5". Button events read the trimmed rest, so an id may
		// contain spaces, as "Steer Left" does; hit reads fixed positions, so a doubled space
		// there shifts its numbers.
		string[] word = line.Split (' ');
		string rest = line.Substring (word[0].Length).Trim ();
		switch (word[0]) {
		case "press":
			Touch (buttons[rest]);
			break;
		case "down":
		case "up":
			buttons[rest].SendMessage (word[0] == "down" ? "OnMouseDown" : "OnMouseUp");
			break;
		case "tilt":
			Input.acceleration = new Vector3 (Number (rest), 0, 0);
			break;
		case "gear":
			car.GearAuto = rest;
			break;
		case "wait":
			Wait (Number (rest));
			return;
		// Rivals are numbered from 1 in the order Rivals lists them, so "hit rival 1 20" strikes
		// the oldest clone with the player's collider at speed 20. A number past the count throws
		// IndexOutOfRangeException, and so does a line of only "hit" at word[1]; any other second
		// word falls through to default.
		case "hit" when word[1] == "rival":
			AICarHandler rival = Rivals[int.Parse (word[2]) - 1];
			rival.gameObject.SendMessage ("OnCollisionEnter", Contact (rival, carCollider, Number (word[3])));
			break;
		case "hit" when word[1] == "player":
			// A hit on the player names no other collider, so the contact's otherCollider is null.
			car.gameObject.SendMessage ("OnCollisionEnter", Contact (car, null, Number (word[2])));
			break;
		case "lap":
			// A lap is the player's collider leaving the finish trigger; boom, below, is that
			// collider entering the explosion trigger.
			finish.gameObject.SendMessage ("OnTriggerExit", carCollider);
			break;
		case "boom":
			trigger.gameObject.SendMessage ("OnTriggerEnter", carCollider);
			break;
		case "tap":
			Touch (advert.gameObject);
			break;
		case "show":
			Console.WriteLine (Show ());
			return;
		default:
			Console.WriteLine ("Unknown: " + line);
			return;
		}
		// Only events that change the scene get a frame here, so their effects appear after the
		// game's Update; wait has already stepped its own frames, and show changes nothing.
		Engine.Frame (FrameTime);
	}

	/// <summary>A finger down and up on the target.</summary>
	static void Touch (GameObject target) {
		// Both messages arrive within one frame with no frame between them, so press is a tap;
		// holding a button needs down, then a wait, then up.
		target.SendMessage ("OnMouseDown");
		target.SendMessage ("OnMouseUp");
	}

	static float Number (string text) {
		// With the invariant culture a dot is the decimal sign: "0.5" is a half, while "0,5"
		// throws FormatException.
		return float.Parse (text, CultureInfo.InvariantCulture);
	}

	/// <summary>What the screen would show, in a few lines.</summary>
	public string Show () {
		// Every part reads live state: the screens active now, the car's inputs, the rivals in the
		// frame loop, the camera, the best-time text with its line breaks flattened, two private
		// advert fields read by name, and GUI.drawn, which holds what the last frame's OnGUI pass
		// drew.
		MeshRenderer ad = advert.GetComponent<MeshRenderer> ();
		return string.Join ("\n",
			"shown: " + string.Join (", ", screens.Where (s => s.activeSelf).Select (s => s.name)),
			string.Format (CultureInfo.InvariantCulture, "car: throttle {0:0.00} brake {1} steer {2:0.00} handbrake {3} gear {4} nitro {5}", car.throttle, car.brake, car.steer, car.handbrake, car.GearAuto, car.UseNitro),
			string.Format ("rivals: {0}, time scale {1}, camera view {2}, angle {3}, field of view {4}", Rivals.Length, Time.timeScale, raceCam.CameraView, raceCam.GameCameraSettings.CameraAngle, main.cam.fieldOfView),
			"lap: " + finish.bestTimeTxt.text.Replace ("\n", " "),
			string.Format ("advert: slot {0}, url {1}, image {2}, shown {3}", Field (advert, "slotIdReference"), Field (advert, "url"), ad.material.mainTexture.name, ad.enabled),
			"hud: " + string.Join (" ", GUI.drawn));
	}
}

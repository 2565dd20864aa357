/*
 * Drives a built scene through scripted commands and simulated time, then checks what a player
 * would see: active objects, car inputs, time scale, live clones and lines in the captured log.
 * Each test starts from a fresh Scene, or from a running race through the inherited Race helper,
 * and alternates Run commands with Wait steps. The order matters because most checks sit just
 * before or just after a timed edge, such as 0.95 s and then 0.1 s more around the first start
 * light at one second.
 */
using System.Linq;
using RacingGameKit;
using UnityEngine;
using Xunit;

/// <summary>One test for each job of shared/JOBS.md, through the scene as the example builds it.</summary>
public class JobTests : SceneTest {
	[Fact]
	public void MenuFlow () {
		Scene scene = new Scene ();
		customControl c = scene.control;
		Assert.True (c.mainMenu.activeSelf && c.splashScreen.activeSelf);
		Assert.False (c.controls.activeSelf);
		Assert.False (c.controlScreen.activeSelf || c.rearMirror.activeSelf);
		// Three rivals exist before any menu choice is made, the same count RivalSpawning starts
		// from.
		Assert.Equal (3, scene.Rivals.Length);
		Assert.Equal (AVAdPositionConfiguration.eAdConfigTopCenter, AVAdMobManager.Instance.bannerPosition);
		Assert.True (AVAdMobManager.Instance.bannerShown && AVAdMobManager.Instance.IsAdMobInterstitialReady ());

		// Leaving the splash opens the control choice screen, not the race itself.
		scene.Run ("press Startgame");
		Assert.False (c.splashScreen.activeSelf);
		Assert.True (c.controlScreen.activeSelf);

		// Tilt leaves the steering wheel hidden, and the keypad press that follows shows it along
		// with the controls, mirror and start sign, so a second choice on the same screen is
		// accepted.
		scene.Run ("press tilt");
		Assert.False (c.steeringWheel.activeSelf);
		scene.Run ("press keypad");
		Assert.True (c.steeringWheel.activeSelf && c.speedoMeter.enabled && c.controls.activeSelf && c.rearMirror.activeSelf && c.startSign.activeSelf);
		Assert.False (c.mainMenu.activeSelf);
		Assert.True (scene.raceManager.GetComponent<RaceUI_SplitScreen> ().ShowCountdownWindow);

		// The more games button is checked only through the URL line it prints.
		scene.Run ("press more games");
		Assert.Contains ("Open URL: market://search?q=pub:EVRATRO.COM", Log);
	}

	[Fact]
	public void StartLights () {
		Scene scene = new Scene ();
		customControl c = scene.control;
		scene.Run ("press keypad");
		// The waits straddle each whole second: at 0.95 s the sign shows with no light, and at
		// 1.05 s red is on with the first blip.
		scene.Wait (0.95f);
		Assert.True (c.startSign.activeSelf);
		Assert.False (c.startRed.activeSelf);
		// The handbrake stays at 100 through red and yellow, then drops to 0 at green, when every
		// rival engine is enabled together.
		Assert.Equal (100, scene.car.handbrake);
		scene.Wait (0.1f);
		Assert.True (c.startRed.activeSelf);
		Assert.Equal (1, Count ("Sound: blip"));
		scene.Wait (1);
		Assert.True (c.startYellow.activeSelf);
		Assert.Equal (2, Count ("Sound: blip"));
		Assert.DoesNotContain (scene.Rivals, r => r.engine.enabled);
		Assert.Equal (100, scene.car.handbrake);
		scene.Wait (1);
		Assert.True (c.startGreen.activeSelf);
		Assert.Equal (1, Count ("Sound: start"));
		Assert.Equal (0, scene.car.handbrake);
		Assert.True (scene.Rivals.All (r => r.engine.enabled));
		Assert.True (c.startSign.activeSelf);
		// The sign stays up for a second after green and is gone by 4.05 s.
		scene.Wait (1);
		Assert.False (c.startSign.activeSelf);
	}

	[Fact]
	public void Driving () {
		Scene scene = Race ();
		customControl c = scene.control;
		scene.Run ("down Accel");
		scene.Wait (0.2f);
		// Throttle reaches 1, to two places, within 0.2 s of holding Accel.
		Assert.Equal (1, scene.car.throttle, 2);
		// In reverse the pedals swap: a held Accel gives brake 1 and throttle 0, and further down
		// a held Brake gives brake in D but throttle and the reverse light in R.
		scene.Run ("gear R");
		scene.Wait (0.2f);
		Assert.Equal (1, scene.car.brake);
		Assert.Equal (0, scene.car.throttle, 2);
		scene.Run ("up Accel");

		scene.Run ("gear D");
		scene.Run ("down Brake");
		scene.Wait (0.2f);
		Assert.Equal (1, scene.car.brake);
		Assert.True (c.brakeLight.activeSelf);
		scene.Run ("gear R");
		scene.Wait (0.2f);
		Assert.Equal (0, scene.car.brake);
		Assert.Equal (1, scene.car.throttle, 2);
		Assert.True (c.reverseLight.activeSelf);
		scene.Run ("up Brake");
		Assert.False (c.brakeLight.activeSelf || c.reverseLight.activeSelf);

		// Steering ramps rather than jumps: the first step after pressing left is -0.024, and one
		// second later it has reached full lock at -1.
		scene.Run ("down Steer Left");
		Assert.Equal (-0.024f, scene.car.steer, 3);
		scene.Wait (1);
		Assert.Equal (-1, scene.car.steer, 2);
		// Pressing right while left is still held moves steer to -0.2 at once; once left is
		// released, it passes 0.85 within half a second.
		scene.Run ("down Steer Right");
		Assert.Equal (-0.2f, scene.car.steer, 3);
		scene.Run ("up Steer Left");
		scene.Wait (0.5f);
		Assert.True (scene.car.steer > 0.85f);

		scene.Run ("press tilt");
		// With tilt chosen, a reading of 0.5 settles at steer 0.2 after 0.2 s.
		scene.Run ("tilt 0.5");
		scene.Wait (0.2f);
		Assert.Equal (0.2f, scene.car.steer, 3);

		// Nitro lasts about 2.5 s: it is still on at 2.4 s and off at 2.5 s.
		scene.Run ("press nos");
		Assert.True (scene.car.UseNitro);
		scene.Wait (2.4f);
		Assert.True (scene.car.UseNitro);
		scene.Wait (0.1f);
		Assert.False (scene.car.UseNitro);
	}

	[Fact]
	public void CameraAndMirror () {
		Scene scene = Race ();
		scene.Run ("press Camera");
		// One Camera press moves to view 1. Holding Mirror turns the camera angle to 180, and
		// releasing it restores 0.
		Assert.Equal (1, scene.raceCam.CameraView);
		Assert.Equal (0, scene.raceCam.GameCameraSettings.CameraAngle);
		scene.Run ("down Mirror");
		Assert.Equal (180, scene.raceCam.GameCameraSettings.CameraAngle);
		scene.Run ("up Mirror");
		Assert.Equal (0, scene.raceCam.GameCameraSettings.CameraAngle);
	}

	[Fact]
	public void ResetWithFlipCar () {
		Scene scene = Race ();
		Transform car = scene.car.transform;
		Vector3 start = car.position;
		// The car is moved, turned sideways and given speed and spin so that the reset has
		// something to undo.
		car.position = new Vector3 (20, 3, 40);
		car.rotation = Quaternion.LookRotation (new Vector3 (1, 0, 0));
		scene.car.rigidbody.velocity = new Vector3 (0, 0, 30);
		scene.car.rigidbody.angularVelocity = new Vector3 (1, 1, 1);
		AICarHandler[] before = scene.Rivals;

		// FlipCar puts the car back at its start z facing +z, in gear N, with no motion, and
		// restarts the start lights with the handbrake on.
		scene.Run ("press FlipCar");
		Assert.Equal (start.z, car.position.z);
		Assert.Equal (1, car.forward.z, 3);
		Assert.Equal ("N", scene.car.GearAuto);
		Assert.Equal (0, scene.car.rigidbody.velocity.magnitude);
		Assert.Equal (0, scene.car.rigidbody.angularVelocity.magnitude);
		Assert.True (scene.control.startSign.activeSelf);
		Assert.Equal (100, scene.car.handbrake);
		// The old rivals are destroyed, which Unity's overloaded == null reports, and are
		// unregistered at once. The three new ones register only after 0.1 s.
		Assert.All (before, r => Assert.True (r == null));
		Assert.Empty (scene.raceManager.RegisteredRacers);
		Assert.Equal (3, scene.Rivals.Length);
		scene.Wait (0.1f);
		Assert.Equal (3, scene.raceManager.RegisteredRacers.Count);
	}

	[Fact]
	public void RivalSpawning () {
		Scene scene = new Scene ();
		Assert.Equal (3, scene.Rivals.Length);
		scene.Run ("press keypad");
		// Rival engines switch on between 2.9 s and 3.1 s, around the green light at 3 s.
		scene.Wait (2.9f);
		Assert.DoesNotContain (scene.Rivals, r => r.engine.enabled);
		scene.Wait (0.2f);
		Assert.All (scene.Rivals, r => Assert.True (r.engine.enabled));
		// A fourth rival appears between 3.9 s and 4.0 s of total waiting and is already driving.
		scene.Wait (0.8f);
		Assert.Equal (3, scene.Rivals.Length);
		scene.Wait (0.1f);
		Assert.Equal (4, scene.Rivals.Length);
		Assert.True (scene.Rivals[3].engine.enabled);
	}

	[Fact]
	public void RivalDamage () {
		Scene scene = Race ();
		AICarHandler[] rivals = scene.Rivals;
		Assert.All (rivals, r => Assert.Contains (r.carRenderer.material, scene.main.materialList));
		foreach (AICarHandler rival in scene.Rivals) {
			// Speed and gear 1 keep the rivals from counting as idle, which
			// OnlyIdleRivalsAreRemoved shows would get them removed after about eight seconds.
			rival.rigidbody.velocity = new Vector3 (0, 0, 5);
			rival.engine.CurrentGear = 1;
		}

		// A strength of 1.5 makes no spark, and 10 makes a spark without slow motion. The wreck
		// only comes from 6, hit after the player is given 20 m/s.
		scene.Run ("hit rival 1 1.5");
		Assert.Equal (0, Live ("Spark(Clone)"));
		scene.Run ("hit rival 1 10");
		Assert.Equal (1, Live ("Spark(Clone)"));
		Assert.Equal (1, Time.timeScale);
		scene.car.rigidbody.velocity = new Vector3 (0, 0, 20);
		// With seed 1 the first wreck smokes; with seed 2 the second explodes.
		UnityEngine.Random.InitState (1);
		scene.Run ("hit rival 1 6");
		Assert.Equal (0.2f, Time.timeScale);
		Rigidbody wreck = rivals[0].rigidbody;
		Assert.False (rivals[0].rollBar.enabled);
		// The wreck takes the player's forward speed of 20, an upward kick between 2.5 and 6.5 and
		// some spin, and loses its roll bar.
		Assert.Equal (20, wreck.velocity.z);
		Assert.InRange (wreck.velocity.y, 2.5f, 6.5f);
		Assert.NotEqual (0, wreck.angularVelocity.magnitude);

		// A wreck explodes after 0.2 s of game time or smokes for 4 s, slowed down at first by the
		// crash camera's 1.65 s at a fifth of the speed.
		for (int i = 0; i < 2; i++) {
			if (i == 1) {
				UnityEngine.Random.InitState (2);
				scene.Run ("hit rival 1 20");
			}
			bool smoked = i == 0;
			Assert.Equal (smoked ? 1 : 0, Live ("Smoke(Clone)"));
			// Smoke: 1.65 s at a fifth of the speed covers 0.33 s of game time, so the 4 s smoke
			// ends near 1.65 + 3.67 = 5.32 s, between 5.2 and 5.4. Explosion: 0.2 s of game time
			// at a fifth of the speed takes 1 s, between 0.95 and 1.15.
			scene.Wait (smoked ? 5.2f : 0.95f);
			Assert.True (rivals[i] != null);
			scene.Wait (0.2f);
			Assert.True (rivals[i] == null);
			Assert.Equal (i + 1, Count ("Sound: explosion"));
		}
	}

	[Fact]
	public void CrashSlowMotion () {
		Scene scene = Race ();
		AICarHandler rival = scene.Rivals[0];
		// A strong hit hands the view to a crash camera. The race camera is turned off, the field
		// of view is 70, and the camera sits 2.5 up and 3 behind the player, aimed straight at the
		// wreck.
		scene.Run ("hit rival 1 20");
		Assert.Equal (0.2f, Time.timeScale);
		Assert.Equal (70, scene.main.cam.fieldOfView);
		Assert.False (scene.raceCam.enabled);
		Transform cam = scene.raceCam.transform;
		Vector3 offset = cam.position - scene.car.transform.position;
		Assert.Equal (2.5f, offset.y, 3);
		Assert.Equal (-3, offset.z, 3);
		Vector3 toWreck = rival.transform.position - cam.position;
		Assert.Equal (0, (cam.forward - toWreck / toWreck.magnitude).magnitude, 3);

		// Slow motion ends between 1.6 s and 1.7 s of waiting, in line with the 1.65 s noted in
		// RivalDamage, and then the race camera is enabled again.
		scene.Wait (1.6f);
		Assert.Equal (0.2f, Time.timeScale);
		scene.Wait (0.1f);
		Assert.Equal (1, Time.timeScale);
		Assert.True (scene.raceCam.enabled);
	}

	[Fact]
	public void ExplosionsAndCameraShake () {
		Scene scene = new Scene ();
		Transform cam = scene.main.cam.transform;
		// An explosion 200 away plays its sound and effect, but it neither moves the camera nor
		// vibrates.
		scene.main.addExplosion (new Vector3 (0, 0, 200));
		scene.Wait (0.1f);
		Assert.Equal (1, Count ("Sound: explosion"));
		Assert.Equal (1, Live ("Explosion1(Clone)") + Live ("Explosion2(Clone)"));
		Assert.Equal (0, Handheld.vibrations);
		Assert.Equal (0, cam.position.magnitude);

		// At 50 away, within 0.1 s, the camera is moved off the origin and the phone vibrates six
		// times.
		scene.main.addExplosion (new Vector3 (0, 0, 50));
		scene.Run ("wait 0.1");
		Assert.NotEqual (0, cam.position.magnitude);
		Assert.Equal (6, Handheld.vibrations);
		// By about 3 s the vibration count stops growing, and a second later every explosion and
		// sound clone has been removed.
		scene.Wait (2.95f);
		int shaken = Handheld.vibrations;
		scene.Wait (1);
		Assert.Equal (shaken, Handheld.vibrations);
		Assert.Equal (0, Live ("Explosion1(Clone)") + Live ("Explosion2(Clone)") + Live ("Sound(Clone)"));
	}

	[Fact]
	public void ExplosionTrigger () {
		Scene scene = new Scene ();
		// The car is placed away from the origin so that the measured offsets come from the car,
		// not from the world.
		scene.car.transform.position = new Vector3 (100, 0, 100);
		scene.Run ("boom");
		Vector3[] spots = UnityEngine.Object.FindObjectsOfType<ParticleSystem> ().Select (p => p.transform.position - scene.car.transform.position).ToArray ();
		// One effect appears 3 to 6 ahead of the car and within 2 to either side.
		Assert.Single (spots);
		Assert.InRange (spots[0].z, 3, 6);
		Assert.InRange (spots[0].x, -2, 2);
		// The first explosion sound is heard by 0.45 s, the second between 0.45 s and 0.55 s, and
		// the third by 2.55 s.
		scene.Wait (0.45f);
		Assert.Equal (1, Count ("Sound: explosion"));
		scene.Wait (0.1f);
		Assert.Equal (2, Count ("Sound: explosion"));
		scene.Wait (2);
		Assert.Equal (3, Count ("Sound: explosion"));
	}

	[Fact]
	public void PlayerImpacts () {
		Scene scene = new Scene ();
		// Strength 1 is the threshold: 0.9 gives nothing, while 1 vibrates once and makes a spark
		// that is gone within 0.3 s.
		scene.Run ("hit player 0.9");
		Assert.Equal (0, Handheld.vibrations);
		Assert.Equal (0, Live ("Spark(Clone)"));
		scene.Run ("hit player 1");
		Assert.Equal (1, Handheld.vibrations);
		Assert.Equal (1, Live ("Spark(Clone)"));
		scene.Wait (0.3f);
		Assert.Equal (0, Live ("Spark(Clone)"));
	}

	[Fact]
	public void DamageModels () {
		Scene scene = new Scene ();
		GameObject[] models = scene.car.GetComponent<destructAbleCar> ().models;
		// Shown spells the active flags of the three models in order, so 100 means only the first
		// model is shown.
		string Shown () => string.Concat (models.Select (m => m.activeSelf ? "1" : "0"));
		Assert.Equal ("100", Shown ());
		// A hit of 30 and ten hits of 1.9 leave the first model showing. A hit of 10 then switches
		// to the second model, 40 to the third, and 80 stays on the last.
		scene.Run ("hit player 30");
		for (int i = 0; i < 10; i++) scene.Run ("hit player 1.9");
		Assert.Equal ("100", Shown ());
		scene.Run ("hit player 10");
		Assert.Equal ("010", Shown ());
		scene.Run ("hit player 40");
		Assert.Equal ("001", Shown ());
		scene.Run ("hit player 80");
		Assert.Equal ("001", Shown ());
	}

	[Fact]
	public void LapTiming () {
		Scene scene = new Scene ();
		// Times read minutes, seconds and hundredths, so 83.45 s becomes 01:23:45.
		Assert.Equal ("Best Lap\n00:00:00\nCurrent Lap\n00:00:00", scene.finish.bestTimeTxt.text);
		scene.Run ("lap");
		// The first lap crossing starts the timer. After 83.45 s the current lap reads 01:23:4x,
		// and the best is still zero.
		scene.Wait (83.45f);
		Assert.Matches ("^Best Lap\n00:00:00\nCurrent Lap\n01:23:4\\d$", scene.finish.bestTimeTxt.text);
		scene.Run ("lap");
		// The second crossing stores about 83.46 under PlayerPrefs bestTime and shows it as best.
		// A faster 70 s lap later replaces it.
		Assert.Equal (83.46f, PlayerPrefs.GetFloat ("bestTime", -1), 1);
		Assert.Matches ("^Best Lap\n01:23:4\\d\nCurrent Lap\n00:00:0\\d$", scene.finish.bestTimeTxt.text);
		scene.Wait (70);
		scene.Run ("lap");
		Assert.Equal (70, PlayerPrefs.GetFloat ("bestTime", -1), 1);
	}

	[Fact]
	public void InterstitialAdverts () {
		Scene scene = new Scene ();
		// One interstitial shows within the first second, and the next comes between 59.9 s and
		// 60.1 s.
		scene.Wait (1);
		Assert.Equal (1, Count ("Interstitial shown"));
		scene.Wait (58.9f);
		Assert.Equal (1, Count ("Interstitial shown"));
		scene.Wait (0.2f);
		Assert.Equal (2, Count ("Interstitial shown"));
		// At a time scale of 0.2, a further 60 s of waiting still brings the third interstitial.
		Time.timeScale = 0.2f;
		scene.Wait (60);
		Assert.Equal (3, Count ("Interstitial shown"));
	}

	[Fact]
	public void HouseAdverts () {
		Scene scene = new Scene ();
		MeshRenderer mesh = scene.advert.GetComponent<MeshRenderer> ();
		// Before loading, the advert shows the default icon, and the slot counter avasp0 already
		// reads 2.
		Assert.Equal ("default icon", mesh.material.mainTexture.name);
		Assert.Equal (2, PlayerPrefs.GetInt ("avasp0", 0));
		scene.Wait (0.1f);
		Assert.Equal ("ad1.png", mesh.material.mainTexture.name);
		// After loading, the scale is 1.28 in x and z with the collider's z at 1/1.28, so 1.28 ×
		// 1/1.28 keeps the collider's world depth at 1.
		Assert.Equal (1.28f, scene.advert.transform.localScale.x, 3);
		Assert.Equal (1.28f, scene.advert.transform.localScale.z, 3);
		Assert.Equal (1 / 1.28f, scene.advert.GetComponent<BoxCollider> ().size.z, 3);
		Vector3 corner = scene.advert.closeButton.transform.position;
		Assert.Equal ((1f, 0.5f, 0f), (corner.x, corner.y, corner.z));
		Assert.True (mesh.enabled && scene.advert.closeButton.activeSelf);

		string opened = "Open URL: market://details?id=com.example.stuntbikes&referrer=piggybankmania&slot=trackracing1";
		// A tap logs the analytics line and opens the store link with the slot as referrer. A
		// windowed advert stays visible after the tap.
		scene.Run ("tap");
		Assert.Contains ("Analytics: House Ad Clicked | trackracing1 | com.example.stuntbikes", Log);
		Assert.Contains (opened, Log);
		Assert.True (mesh.enabled);

		// A full-screen tap also hides the advert and its close button, then moves on to slot
		// trackracing2 with ad2.png.
		scene.advert.isFullScreen = true;
		scene.Run ("tap");
		Assert.Equal (2, Count (opened));
		Assert.False (mesh.enabled || scene.advert.closeButton.activeSelf);
		Assert.Equal ("trackracing2", Scene.Field (scene.advert, "slotIdReference"));
		Assert.Equal ("ad2.png", mesh.material.mainTexture.name);

		// Pressing the fallback slot's advert directly opens its own link.
		AVHouseAdManager.Manager.GetAdvertAtSlot ("trackracingFallback").AdvertPressed ();
		Assert.Contains ("Open URL: market://details?id=com.example.moregames&referrer=piggybankmania&slot=trackracingFallback", Log);
	}

	[Fact]
	public void Screenshot () {
		Scene scene = new Scene ();
		scene.Run ("press keypad");
		GameObject watermark = scene.control.screenShot.forceIncluded[0];
		// For one frame the controls are hidden and the watermark is shown, and after a frame both
		// are back as before.
		scene.Run ("press screenshot");
		Assert.Matches ("Screenshot: screen_shoot_[0-9.E-]+\\.jpg", Log);
		Assert.False (scene.control.controls.activeSelf);
		Assert.True (watermark.activeSelf);
		scene.Wait (Scene.FrameTime);
		Assert.True (scene.control.controls.activeSelf);
		Assert.False (watermark.activeSelf);
	}

	[Fact]
	public void SplitScreenHud () {
		Scene scene = new Scene ();
		string Hud () => string.Join (" ", GUI.drawn);
		scene.Run ("press keypad");
		// The countdown text shows Ready! first, 2 after one second, GO! by 3.1 s, and nothing 2 s
		// later.
		Assert.Contains ("Ready!", Hud ());
		scene.Wait (1);
		Assert.Contains (" 2 ", Hud ());
		scene.Wait (2.1f);
		Assert.Contains ("GO!", Hud ());
		scene.Wait (2);
		Assert.DoesNotContain ("GO!", Hud ());

		// Racer fields are set directly and read back after one frame.
		Racer_Detail p1 = scene.raceManager.RegisteredRacers[0], p2 = scene.raceManager.RegisteredRacers[1];
		p1.RacerLap = 2;
		p1.RacerCurrentLapTime = 83.456f;
		p1.RacerBestTime = 61.5f;
		p2.RacerLastTime = 125.07f;
		p2.RacerWrongWay = true;
		scene.raceManager.TimeNextCheckPoint = 12.3f;
		scene.raceManager.GetComponent<RaceUI_SplitScreen> ().ShowCheckPointWindow = true;
		scene.raceManager.GetComponent<RaceUI_SplitScreen> ().ShowWrongWayWindow = true;
		scene.Wait (Scene.FrameTime);
		Assert.Contains ("POS 1/6 POS 2/6", Hud ());
		// 83.456 s shows as 01:23:45 and a best of 61.5 s as 01:01:50, with laps out of 3 and
		// positions out of 6.
		Assert.Contains ("Player 1 LAP 2/3 CURRENT 01:23:45 LAST 00:00:00 BEST 01:01:50", Hud ());
		Assert.Contains ("Player 2 LAP 0/3 CURRENT 00:00:00 LAST 02:05:07 BEST 00:00:00", Hud ());
		Assert.Contains ("Next Checkpoint 00:12:3", Hud ());
		// The Wrong Way! text is drawn exactly once.
		Assert.Single (GUI.drawn, text => text == "Wrong Way!");

		foreach (Racer_Detail racer in scene.raceManager.RegisteredRacers) {
			racer.RacerFinished = true;
			racer.RacerTotalTime = 200;
		}
		p1.RacerLapTimes.Add (65.5f);
		scene.Wait (Scene.FrameTime);
		// Once every racer has finished, the results replace the race HUD: the 200 s total reads
		// 03:20:00, and each lap time appears in brackets.
		Assert.StartsWith ("RACE RESULTS 03:20:00 1. Player [01:05:5 - ]", Hud ());
		Assert.DoesNotContain ("POS", Hud ());
		p2.RacerFinished = false;
		p2.RacerDestroyed = true;
		scene.raceManager.RegisteredRacers[2].RacerFinished = false;
		scene.raceManager.RegisteredRacers[2].RacerDistance = 345.6f;
		scene.Wait (Scene.FrameTime);
		// A destroyed racer is listed under DNF with empty laps, and an unfinished one with its
		// distance rounded, so 345.6 becomes 346m.
		Assert.Contains ("DNF 2. Player 2 [] 346m 3. Rival(Clone)", Hud ());
	}
}

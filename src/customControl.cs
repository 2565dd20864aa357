/*
 * Runs one race session. Button events from customButton set input flags, and each Update turns
 * them into throttle, brake and steering for the player car. Update also runs the three-second
 * start countdown, spawns AI cars over time up to a fixed total, and carries out a reset requested
 * by FlipCar. It also plays the slow-motion crash camera started by carDestroyed and shows one
 * interstitial. Start registers the component as Main.GameControl and records the car's start pose
 * for resets.
 */
using UnityEngine;
using System.Collections.Generic;
using RacingGameKit;
using RacingGameKit.RGKCar;
using RacingGameKit.RGKCar.CarControllers;

public class customControl : MonoBehaviour {
	public RGKCar_Engine myCar;
	public Race_Camera raceCam;
	public GameObject brakeLight;
	public GameObject reverseLight;
	public GameObject controls;
	public GameObject mainMenu;
	public GameObject splashScreen;
	public GameObject controlScreen;
	public GameObject steeringWheel;
	public RGKCar_C2_FreeDrive freeDrive;
	public SpeedometerUI speedoMeter;
	public AICarHandler otherCar;
	public SpawnPointItem[] spawnObjects;
	public ScreenShooter screenShot;
	public Race_Manager raceManager;
	public GameObject startSign;
	public GameObject startRed;
	public GameObject startYellow;
	public GameObject startGreen;
	public GameObject rearMirror;

	public float[] delayTimer;

	# region variables

	private GameObject crashedCar;

	private List<AICarHandler> carList = new List<AICarHandler> ();

	/// <summary>
	/// Total AI cars per race; numRacer counts how many are still to be spawned.
	/// </summary>
	private int maxRacer = 13;

	private float followTimer;

	private float startDelay = 6;
	/// <summary>
	/// Stays at MaxValue until initCountDown runs, so before the race the handbrake holds the car
	/// and spawned AI engines stay off.
	/// </summary>
	private float countDown = float.MaxValue;
	
	// Input packing
	private bool accel = false;
	private bool brake = false;
	private bool steerLeft = false;
	private bool steerRight = false;
	private bool useMirror;

	private bool useTilt = false;
	/// <summary>
	/// Seconds of nitro left; the nos button sets 2.5.
	/// </summary>
	private float useNitro = 0;

	private float targetSteer = 0;

	private Vector3 initPos;
	private Quaternion initRot;
	
	private int numRacer;
	private int delayedRacer;
	private int spawnSlot;
	
	private bool showAdvert = true;

	private bool resetGame;
	# endregion

	// Use this for initialization
	void Start () {
		Main.GameControl = this;

		initPos = myCar.transform.position;
		initRot = myCar.transform.rotation;

		mainMenu.SetActive (true);
		controls.SetActive (false);
		splashScreen.SetActive (true);
		controlScreen.SetActive (false);
		rearMirror.SetActive (false);

		numRacer = maxRacer;
		
		initializeRacer ();
		
		speedoMeter.enabled = false;
		freeDrive.enabled = false;

		AVAdMobManager.Instance.SetBannerConfiguration (AVAdPositionConfiguration.eAdConfigTopCenter);
		AVAdMobManager.Instance.ShowBanner ();
		
		AVAdMobManager.Instance.CreateAdMobInterstitials ();
	}
	
	#region implment
	void initializeRacer ()
	{
		delayedRacer = 0;
		
		// Three cars spawn at once, then the next one waits 4 seconds.
		for (int i = 3; i >0; i--) {
			spawnCar();
		}
		
		startDelay = 4;
	}

	public void unregister(AICarHandler AiCar){
		carList.Remove (AiCar);

		Destroy (AiCar.gameObject);
		
		// Raising numRacer makes Update spawn a replacement car.
		numRacer++;
	}

	public void triggerDownEvent(string butID){
		switch (butID) {
		case "Accel":
			accel = true;
			break;
		case "Brake":
			brake = true;
			break;
		case "Steer Left":
			steerLeft = true;
			break;
		case "Steer Right":
			steerRight = true;
			break;
		case "Mirror":
			useMirror = true;
			break;
		case "screenshot":
			screenShot.capture();
			break;
		}
	}

	public void triggerUpEvent(string butID){
		switch (butID) {
		case "Accel":
			accel = false;
			break;
		case "Brake":
			brake = false;
			break;
		case "Steer Left":
			steerLeft = false;
			break;
		case "Steer Right":
			steerRight = false;
			break;
		case "Mirror":
			useMirror = false;
			// Update sets 180 while the button is held; release puts it back here.
			raceCam.GameCameraSettings.CameraAngle = 0;
			break;
		}
	}

	void initCountDown(){
		startSign.SetActive (true);
		startRed.SetActive (false);
		startYellow.SetActive (false);
		startGreen.SetActive (false);

		countDown = 3;
	}

	public void carDestroyed(GameObject _crashedCar){
		Time.timeScale = 0.2f;
		raceCam.camera.fieldOfView = 70;

		raceCam.enabled = false;

		crashedCar = _crashedCar;

		// Time.deltaTime is scaled, so at time scale 0.2 this lasts about 0.33 / 0.2 = 1.65 real
		// seconds.
		followTimer = 0.33f;

		Debug.Log ("init crash");
	}

	public void triggerPressEvent(string butID){
		switch (butID) {
		case "FlipCar":
			myCar.transform.rotation = initRot;
			myCar.transform.position = initPos;
			
			myCar.GearAuto = "N";
			myCar.rigidbody.velocity = Vector3.zero;
			myCar.rigidbody.angularVelocity = Vector3.zero;

			initCountDown();

			targetSteer = 0;
			useNitro = 0;
			myCar.UseNitro = false;
			spawnSlot = 0;
			// The AI cars are cleared and respawned in the next Update.
			resetGame = true;
			
			break;
		case "Camera":
			raceCam.ChangeCamera ();
			break;
		case "nos":
			useNitro = 2.5f;
			break;
		case "keypad":
			useTilt = false;
			
			// Both input modes continue into init after choosing steering.
			triggerPressEvent("init");
			
			break;
		case "tilt":
			useTilt = true;
			
			triggerPressEvent("init");
			
			break;
		case "Startgame":
			splashScreen.SetActive(false);
			controlScreen.SetActive(true);

			break;
		case "init":
			// The on-screen wheel is hidden when steering comes from tilt.
			steeringWheel.SetActive (!useTilt);

			raceManager.StartRace();

			speedoMeter.enabled = true;
			
			mainMenu.SetActive (false);
			controls.SetActive (true);
			rearMirror.SetActive(true);
			
			initCountDown();
			
			break;
		case "more games":
			Application.OpenURL("market://search?q=pub:EVRATRO.COM");

			break;
		}
	}

	void spawnCar ()
	{
		SpawnPointItem spawn = spawnObjects [spawnSlot];

		AICarHandler aiCar = (AICarHandler) Instantiate (otherCar, spawn.transform.position, spawn.transform.rotation);

		// Cars spawned after the countdown drive at once; earlier ones wait for the green light.
		aiCar.engine.enabled = (countDown <= 0);
		carList.Add (aiCar);

		// Spawn points are used in turn: with 4 points, the slots go 0, 1, 2, 3, 0.
		spawnSlot = (spawnSlot + 1) % spawnObjects.Length;

		numRacer--;
	}
	#endregion
	// Update is called once per frame
	void Update () {
		#region gameplay code
		float accelTarget = 0;
		
		brakeLight.SetActive (false);
		reverseLight.SetActive (false);

		if (brake) {
			brakeLight.SetActive(true);

			// In D the brake button brakes. In any other gear it gives full throttle instead, and
			// in R it also lights the reverse light.
			if (myCar.GearAuto == "D") {
				myCar.brake = 1;
				accelTarget = 0;
			}else{
				if (myCar.GearAuto == "R"){
					reverseLight.SetActive(true);
				}

				myCar.brake = 0;
				accelTarget = 1;
			}
		} else if(accel){
			// Accelerating while in R applies the brake instead of throttle.
			if (myCar.GearAuto == "R") {
				myCar.brake = 1;
			}else{
				myCar.brake = 0;
				accelTarget = 1;
			}
		}else {
			myCar.brake = 0;
			accelTarget = 0;
		}

		// kb
		if (useTilt) {
			targetSteer = Input.acceleration.x * 0.4f;
		}else{		
			// Pressing both steering buttons or neither centres at once. Otherwise the target
			// moves 0.03 per frame, clamped to the pressed side, so switching from -0.5 to right
			// first gives Clamp(-0.47, 0, 1) = 0.
			if (steerLeft == steerRight) {
				targetSteer = 0;
			} else if (steerLeft) {
				targetSteer = Mathf.Clamp (targetSteer - 0.03f, -1, 0);
			} else if (steerRight) {
				targetSteer = Mathf.Clamp (targetSteer + 0.03f, 0, 1);
			}
		}

		if (useNitro > 0) {
			useNitro -= Time.deltaTime;

			myCar.UseNitro = (useNitro > 0);
		}

		// update internal state variable
		myCar.throttle = Mathf.Lerp (myCar.throttle, accelTarget, 0.5f);
		// Steering covers 80% of the gap to its target each frame, and the throttle covers half.
		myCar.steer = Mathf.Lerp (myCar.steer, targetSteer, 0.8f);

		if (useMirror) {	
			// The mirror angle is set while held; releasing the button sets it back to 0.
			raceCam.GameCameraSettings.CameraAngle = 180;
		}

		// With countDown at 3, red shows at 2, yellow at 1 and green at 0. The activeSelf checks
		// play each blip once, and the handbrake holds until 0.
		if (countDown > 0) {
			countDown -= Time.deltaTime;
			myCar.handbrake = 100;

			if (countDown <= 0) {
				Main.instance.playSound(Main.instance.raceStart, raceCam.transform.position);
				myCar.handbrake = 0;
				startGreen.SetActive (true);
				for (int i = 0, iMax = carList.Count; i < iMax; i++) {
					carList[i].engine.enabled = true;
				}
			} else if (countDown <= 1){
				if (!startYellow.activeSelf){
					Main.instance.playSound(Main.instance.raceBlip, raceCam.transform.position);
					startYellow.SetActive (true);
				}
			}else if (countDown <= 2){
				if (!startRed.activeSelf){
					Main.instance.playSound(Main.instance.raceBlip, raceCam.transform.position);
					startRed.SetActive (true);
				}
			} 
		}else if (countDown > -1){
			// The start sign stays up for one more second after green.
			countDown -= Time.deltaTime;
			if (countDown <= -1) {
				startSign.SetActive (false);
			}
		}
		
		if (resetGame) {
			
			// Destroys every AI car, empties the race manager's racer list and restarts spawning
			// as at Start.
			int i = carList.Count;
			
			while (i > 0){
				i--;
				Destroy(carList[i].gameObject);
			}
			
			carList.Clear();
			
			raceManager.RegisteredRacers.Clear();
			
			numRacer = maxRacer;
			startDelay = 0;
			
			resetGame = false;
			
			initializeRacer();
			
		}else if (numRacer > 0) {
			
			if (startDelay <= 0) {
				spawnCar ();
				
				startDelay = delayTimer [delayedRacer];

				// The delay index stops at the last entry, so delayTimer {2, 5} gives delays 2, 5,
				// 5 and so on. delayTimer needs at least one entry.
				delayedRacer = Mathf.Min (delayedRacer + 1, delayTimer.Length - 1);
			} else {
				startDelay -= Time.deltaTime;
			}
		}
		#endregion codes
		#region slow motion

		// is in follow phase, camera has to engage a slow motion view before destruct
		if (followTimer > 0) {

			// During the crash, the camera sits 2.5 units above and 3 behind the player car, aimed
			// at the crashed car.
			raceCam.transform.position = myCar.transform.position + Vector3.up * 2.5f - myCar.transform.forward * 3;

			if (crashedCar != null) {
				raceCam.transform.LookAt (crashedCar.transform.position);
			}

			followTimer -= Time.deltaTime;

			if (followTimer <= 0) {
				raceCam.enabled = true;
				Time.timeScale = 1;

				crashedCar = null;
			}
		}
		#endregion slow motion
		#region admob
		// showAdvert makes this one-time: the interstitial appears on the first frame one is
		// ready.
		if (showAdvert && AVAdMobManager.Instance.IsAdMobInterstitialReady()) {
			AVAdMobManager.Instance.ShowAbMobIntersitial();

			showAdvert = false;
		}
		#endregion
	}
}

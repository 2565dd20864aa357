// Stand-in for the Racing Game Kit: the race manager's countdown and finish call, the racers'
// details and registration, the race camera's views and the car engine's inputs. No physics and
// no AI driving: nothing moves a car that the code or the host does not move.
using System.Collections.Generic;
using UnityEngine;

namespace RacingGameKit.Interfaces {
	public interface IRGKUI {
		bool ShowCountdownWindow { get; set; }
		float CurrentCount { get; set; }
		void RaceFinished (string RaceType);
	}
}

namespace RacingGameKit {
	using RacingGameKit.Interfaces;

	public class Racer_Detail {
		public string RacerName;
		public int RacerLap, RacerStanding;
		public float RacerCurrentLapTime, RacerLastTime, RacerBestTime, RacerTotalTime, RacerDistance;
		public bool RacerFinished, RacerDestroyed, RacerWrongWay;
		public List<float> RacerLapTimes = new List<float> ();
	}

	public class Race_Manager : MonoBehaviour {
		public List<Racer_Detail> RegisteredRacers = new List<Racer_Detail> ();
		public GameObject Player1, Player2;
		public int TimerCountdownFrom = 3, RaceLaps = 3;
		public float TimeNextCheckPoint;

		float countdownTick;
		bool raceFinished;

		IRGKUI UI => GetComponent (typeof (IRGKUI)) as IRGKUI;

		/// <summary>Counts the race in through the UI: from TimerCountdownFrom down to 0, one a second.</summary>
		public void StartRace () {
			UI.ShowCountdownWindow = true;
			UI.CurrentCount = TimerCountdownFrom;
			countdownTick = 1;
		}

		void Update () {
			if (countdownTick > 0 && (countdownTick -= Time.deltaTime) <= 0) {
				if (UI.CurrentCount > 0) {
					UI.CurrentCount--;
					countdownTick = 1;
				} else {
					UI.ShowCountdownWindow = false;
				}
			}
			if (!raceFinished && RegisteredRacers.Count > 0 && RegisteredRacers.TrueForAll (r => r.RacerFinished)) {
				raceFinished = true;
				UI.RaceFinished ("Race");
			}
		}
	}

	/// <summary>Makes its GameObject a racer: registers a Racer_Detail named after it with the race manager.</summary>
	public class Racer_Register : MonoBehaviour {
		public Racer_Detail RacerDetail;

		void Start () {
			Race_Manager manager = FindObjectOfType<Race_Manager> ();
			RacerDetail = new Racer_Detail { RacerName = gameObject.name };
			manager.RegisteredRacers.Add (RacerDetail);
			RacerDetail.RacerStanding = manager.RegisteredRacers.Count;
		}
	}

	public class CameraSettings {
		public float CameraAngle;
	}

	public class Race_Camera : MonoBehaviour {
		public int CameraView;
		public CameraSettings GameCameraSettings = new CameraSettings ();

		public void ChangeCamera () {
			CameraView++;
		}
	}

	public class CheckPointItem : MonoBehaviour {
	}

	public class SpawnPointItem : MonoBehaviour {
	}

	public class SpeedometerUI : MonoBehaviour {
	}
}

namespace RacingGameKit.RGKCar {
	public class RGKCar_Engine : MonoBehaviour {
		public float throttle, brake, steer, handbrake;
		public string GearAuto = "D";
		public bool UseNitro;
		public int CurrentGear;
	}

	public class RGKCar_SwayBar : MonoBehaviour {
	}
}

namespace RacingGameKit.RGKCar.CarControllers {
	public class RGKCar_C2_FreeDrive : MonoBehaviour {
	}
}

/*
 * Plays one-shot sounds and explosions at world positions and shakes the camera after nearby
 * blasts. Awake publishes the component as Main.instance, while the race controller fills
 * GameControl. Each sound is a clone of the audio source prefab, destroyed when its clip ends.
 */
using UnityEngine;

public class Main : MonoBehaviour {
	public static customControl GameControl;

	public AudioSource audio;
	public AudioClip[] explodeSounds;
	public AudioClip raceBlip;
	public AudioClip raceStart;
	public ParticleSystem[] explosions;
	public ParticleSystem smoke;
	public mainVehicle vehicle;
	public GameObject spark;
	public Camera cam;

	public Material[] materialList;

	private float camShakeX;
	private float camShakeY;
	private float camShakeTimer;

	public static Main instance;

	// Use this for initialization
	void Start () {

	}

	void Awake()
	{
		instance = this;	
	}

	public static void vibrate(){
		Handheld.Vibrate ();
	}

	public void playSound(AudioClip clip, Vector3 pos){
		AudioSource source = (AudioSource) Instantiate (audio, pos, Quaternion.identity);

		source.clip = clip;
		
		source.transform.position = pos;
		
		source.Play();
		
		Destroy (source.gameObject, source.clip.length);
	}

	public void addExplosion(Vector3 pos){
		playSound (explodeSounds [Random.Range (0, explodeSounds.Length)], pos);

		ParticleSystem ps = (ParticleSystem) Instantiate (explosions [Random.Range (0, explosions.Length)], pos, Quaternion.identity);

		Destroy (ps.gameObject, ps.duration);

		float distance = (vehicle.transform.position - pos).magnitude;
		
		if (distance < 170) {
			camShakeX = Random.value;
			camShakeY = Random.value;

			if (distance > 100) {
				// Shake is full strength within 100 units and fades linearly to zero at 170. At
				// 135 units, distMod = 1 - 35 / 70 = 0.5.
				float distMod = 1 - (distance - 100) / 70;
				camShakeX *= distMod;
				camShakeY *= distMod;
			}
			camShakeTimer = 3;
		}
	}

	// Update is called once per frame
	void Update () {
		if (camShakeTimer > 0) {
			Vector3 movement = cam.transform.position + cam.transform.right * camShakeX + cam.transform.up * camShakeY;

			cam.transform.position = movement;
			
			vibrate();
			
			// Multiplying by -0.6 each frame makes the offset alternate and decay (1, -0.6, 0.36).
			// Offsets add to the camera's current position rather than a stored rest position.
			camShakeX *= -0.6f;
			camShakeY *= -0.6f;
			
			camShakeTimer -= Time.deltaTime;
		}
	}
}

/*
 * Handles the player vehicle's effects. Collisions fast enough vibrate the device and spawn
 * short-lived sparks, and explosionTriggered queues explosions that Update releases one every 0.5
 * seconds ahead of the car.
 */
using UnityEngine;

public class mainVehicle : MonoBehaviour {
	private float delay;
	private int explosionNum;

	private float explosionDelay = 0.5f;

	private float threshold = 1;

	// Use this for initialization
	void Start () {
	}
	
	public void explosionTriggered(int num){
		explosionNum = num;
		delay = 0;
	}

	void OnCollisionEnter (Collision col){
		float velocityLength = col.relativeVelocity.magnitude;

		if (velocityLength >= threshold) {
			Main.vibrate ();

			Vector3 dir = -rigidbody.velocity;
			// Sparks face against the car's motion with an upward part of at least 40, so velocity
			// (10, 0, 0) gives direction (-10, 40, 0).
			dir.y = Mathf.Max(40, Mathf.Abs(dir.y));

			GameObject ps = (GameObject) Instantiate (Main.instance.spark, col.contacts[0].point, Quaternion.LookRotation(dir));
			Destroy (ps, 0.3f);
		}
	}

	// Update is called once per frame
	void Update () {

		if (explosionNum > 0) {
			if (delay <= 0) {
				// Each explosion lands 3 to 6 units ahead and up to 2 units to either side.
				Main.instance.addExplosion (transform.position + transform.forward * (3 + Random.value * 3) + transform.right * (Random.value * 4 - 2));
				
				explosionNum--;
				
				delay = explosionDelay;
			} else {
				delay -= Time.deltaTime;
			}
		}
	}
}

using UnityEngine;

public class explosionTrigger : MonoBehaviour {
	public int numExplosion = 3;

	// Use this for initialization
	void Start () {
	}
	
	/// <summary>
	/// Any collider entering sets off the player's explosion sequence.
	/// </summary>
	void OnTriggerEnter(Collider col){
		Debug.Log ("collide");

		Main.instance.vehicle.explosionTriggered(numExplosion);
	}

	// Update is called once per frame
	void Update () {
	}
}

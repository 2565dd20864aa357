/*
 * Swaps a car between damage models, starting with models[0]. Each collision at relative speed 2
 * or more subtracts that speed from 40 health. At 0 the next model replaces the current one and
 * health refills. For example, hits of 25 and 20 reach -5 and advance one model; the last model
 * stays.
 */
using UnityEngine;
using RacingGameKit.RGKCar;

public class destructAbleCar : MonoBehaviour {
	// Use this for initialization
	
	public GameObject[] models;
	int modelQueue;

	float phaseHealth;
	float phaseHealthMax = 40;

	float threshold = 2;

	void Start () {
		for (int i = 1; i < models.Length; i++) {
			models [i].SetActive (false);
		}

		phaseHealth = phaseHealthMax;
	}

	void OnCollisionEnter (Collision col){		
		float velocityLength = col.relativeVelocity.magnitude;

		if (velocityLength >= threshold) {
			phaseHealth -= velocityLength;			

			if (phaseHealth <= 0){
				if (modelQueue < models.Length-1){
					models[modelQueue].SetActive(false);
					models[modelQueue+1].SetActive(true);

					modelQueue ++;
				}

				phaseHealth = phaseHealthMax;
			}
		}
	}

	// Update is called once per frame
	void Update () {
	}
}

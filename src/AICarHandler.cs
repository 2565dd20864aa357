/*
 * Handles one AI car's collisions and removal. Start picks a random skin and fills health. Hard
 * impacts spawn sparks and, on layer-14 colliders, drain health by impact speed until the car is
 * wrecked and flung. Update removes the car through resetCar, either after it idles too long while
 * healthy or when the wreck timer runs out.
 */
using UnityEngine;
using RacingGameKit.RGKCar;

public class AICarHandler : MonoBehaviour {
	
	public Renderer carRenderer;
	public RGKCar_Engine engine;
	
	private float waitCount = 5;
	private float idleCount;
	
	private Vector3 initPos;
	private Quaternion initRot;
	public RGKCar_SwayBar rollBar;
	
	/// <summary>
	/// Damage pool: each counted hit subtracts its impact speed, so from 15 a hit at 9 leaves 6 and
	/// a second hit at 7 wrecks the car at -1.
	/// </summary>
	private float phaseHealth;
	private float phaseHealthMax = 15;
	/// <summary>
	/// Minimum impact speed for sparks and damage; it is lowered to 0.5 on a smoking wreck.
	/// </summary>
	private float threshold = 2;
	
	/// <summary>
	/// Seconds from wreck to removal: 0.2 when the car explodes, 4 when it smokes.
	/// </summary>
	private float resetTimer = 4;
	private bool shouldExplode;
	
	void Start () {
		initPos = transform.position;
		initRot = transform.rotation;
		phaseHealth = phaseHealthMax;
		
		//set random skin on the car
		carRenderer.material = Main.instance.materialList[UnityEngine.Random.Range(0 , Main.instance.materialList.Length)];
		
	}
	
	void OnCollisionEnter(Collision col){
		float magnitude = col.relativeVelocity.magnitude;
		
		if(magnitude >= threshold){
			
			Vector3 dir = -rigidbody.velocity;
			// Forcing y to at least 40 tips the spark direction mostly upward, whatever the car's
			// motion.
			dir.y = Mathf.Max(40, Mathf.Abs(dir.y));
			
			GameObject newSpark = (GameObject)Instantiate(Main.instance.spark, col.contacts[0].point, Quaternion.LookRotation(dir));
			Destroy(newSpark, 0.3f);
			
			if(phaseHealth > 0 && col.contacts[0].otherCollider.gameObject.layer == 14){
				phaseHealth -= magnitude;
				if(phaseHealth <= 0){
					Main.GameControl.carDestroyed(gameObject);
					
					rigidbody.angularDrag = 0;
					// With zero angular drag the random spin persists; each axis gets an integer
					// from -60 to 59.
					rigidbody.angularVelocity = new Vector3(UnityEngine.Random.Range(-60, 60), UnityEngine.Random.Range(-60, 60), UnityEngine.Random.Range(-60, 60));
					
					Vector3 myVel = Main.GameControl.myCar.rigidbody.velocity;
					myVel.y = 2.5f + UnityEngine.Random.value * 4;
					rigidbody.velocity = myVel;
					
					shouldExplode = UnityEngine.Random.value < 0.5;
					
					
					//disable the roll bar script
					//so the car would be destroyed more realistically
					rollBar.enabled = false;
					
					if(shouldExplode == true){
						
						resetTimer = 0.2f;
						
					}else{
					
						ParticleSystem newSmoke = (ParticleSystem)Instantiate(Main.instance.smoke, transform.position, Quaternion.identity);
						newSmoke.transform.parent = transform;
					
						threshold = 0.5f;
						resetTimer = 4;
						
					}
					
				}
			}
		}
	}
	
	
	void Update () {
		
		if(engine.enabled == true){
			
			//if the car is still in fine condition
			if(phaseHealth > 0){
				
				if(waitCount <= 0){
					
					if(idleCount >= 3){
						//The car is not moving for 3 seconds, resapwn
						resetCar();
						
					}else{
						//if the car moves, reset the counter
						if(rigidbody.velocity.magnitude < 1 || engine.CurrentGear <= 0){
							idleCount += Time.deltaTime;
						}else{
							idleCount = 0;
						}
					}
				}else{
					waitCount -= Time.deltaTime;
				}
			
			//if the car is in critical condition
			}else{
			
				resetTimer -= Time.deltaTime;
				
				if(resetTimer <= 0){
					resetCar();
				}
				
			}
			
		}
		
	}
	
	void resetCar(){
		Main.instance.addExplosion(transform.position);
		Main.GameControl.unregister(this);
	}
	
}

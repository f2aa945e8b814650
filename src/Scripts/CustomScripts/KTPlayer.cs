/*
 * Drives the player character: a state value chooses which animation plays and how FixedUpdate
 * moves the rigidbody, while Update clamps the position, counts air time, provokes nearby enemies
 * and turns toward one claimed enemy. Outside callers steer it through Move, Attack, TakeDamage
 * and Die, and each of these goes through SetStateAndAnim, so ordinary requests can't override the
 * jumping, attacking or dead states. Attack and damage states end through coroutines that force
 * idle once the clip length has passed. Movement input is ignored until CameraRotationComplete is
 * called.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class KTPlayer : MonoBehaviour {

	private Transform myTransform;
	private Rigidbody myRigidBody;

	//Movement values
	public float xUpLimit;
	public float xDownLimit;
	public float zUpLimit;
	public float zDownLimit;

	public float sphereRadius;

	//Model
	public GameObject model;
	public float runAnimSpeed = 1f;

	public LayerMask terrainLayer;
	public LayerMask enemyLayer;

	public AudioClip startingClip;

	private Constants.PlayerState state;
	/// <summary>
	/// Names of the model's animation states, in the order the model enumerates them; the code
	/// indexes them as 0 idle, 1 walk, 2 run, 3 and 4 attacks, 5 damage and 6 death, so the model
	/// needs at least seven states in that order.
	/// </summary>
	private List<string> animations;
	
	/// <summary>
	/// Scaled input set by Move: x is the turn rate in degrees per second and y is the forward
	/// speed.
	/// </summary>
	private Vector2 movingVec;
	private bool isGrounded;

	private bool isCameraRotationComplete;

	/// <summary>
	/// Seconds since the player last left terrain; it is reset on landing and checked against 0.5 s
	/// in DoPhysics.
	/// </summary>
	private float inAirTime;

	private int damageValue;

	/// <summary>
	/// The single enemy claimed through MakeLookAt; the player turns toward it in Look.
	/// </summary>
	private Enemy rotationTargetEnemy;
	
	public AudioClip attackingClip;
	private AudioSource attackSource;

	#region Callbacks	

	private void Start() {
		//Get object references
		myTransform = transform;
		myRigidBody = rigidbody;

		//Setup initial values
		state = Constants.PlayerState.kPlayerIdle;
		
		animations = new List<string>(); 
		GetAllAnimations();
		// Must follow GetAllAnimations, because index 2 (run) only exists once the list is filled.
		model.animation[animations[2]].speed = runAnimSpeed;

		movingVec = Vector2.zero;
		isGrounded = true;

		inAirTime = 0;

		isCameraRotationComplete = false;

		// Strength is read once here, so damage stays fixed for the lifetime of this object.
		damageValue = Controller.GetStrength();

		SetupAudioSources();

		rotationTargetEnemy = null;
		
	}

	private void OnDestroy() {
	}
	
	private void Update() {	
		CheckLimits();
		UpdateAirTime();
		CheckForEnemies();
		Look();
	}

	private void FixedUpdate() {
		DoPhysics();
	}

	private void OnCollisionEnter(Collision other) {
		if(other.gameObject.CompareTag("Terrain")) {
			isGrounded = true;
			inAirTime = 0f;
			
			// Landing only ends a downward jump; every other state carries on.
			if(state == Constants.PlayerState.kPlayerJumpingDown)
				state = Constants.PlayerState.kPlayerIdle;
		} else if(other.gameObject.CompareTag("Hyena")) {
			if(Controller.GetGameType() == Constants.GameType.kGameTypeAdventures) {
				GameController.SharedController().CheckForMateAdventure();
			}
		}
	}

	private void OnCollisionExit(Collision other) {
		if(other.gameObject.CompareTag("Terrain")) {
			isGrounded = false;
		}

	}

	private void SetupAudioSources() {
		attackSource = GetAudioSource(attackingClip);

		StartCoroutine(PlayStartingSound()); //To be played after 0.5 seconds
	}


	IEnumerator PlayStartingSound() {
		yield return new WaitForSeconds(0.5f);

		AudioSource source = GetAudioSource(startingClip);
		source.Play();

		// Destroys only the temporary AudioSource component, once the clip has had time to finish.
		Destroy(source, source.clip.length);
	}


	AudioSource GetAudioSource(AudioClip clip) {
		// Each call adds a new AudioSource component, so every clip gets its own source at half
		// volume with linear rolloff.
		AudioSource source = gameObject.AddComponent<AudioSource>();

		source.clip = clip;
		source.playOnAwake = false;
		source.loop = false;
		source.rolloffMode = AudioRolloffMode.Linear;
		source.volume = 0.5f;

		return source;
	}

	#endregion

	#region Movement

	private void Walk() {
		SetStateAndAnim(Constants.PlayerState.kPlayerWalking, 1);
	}

	private void Run() {
		SetStateAndAnim(Constants.PlayerState.kPlayerRunning, 2);
	}

	/// <summary>
	/// Switches the state and cross-fades to animation animNumber, returning the clip length in
	/// seconds, or -1 when refused. An ordinary request is refused when the state already equals
	/// newState or is jumping, attacking or dead; isForcing overrides everything except death. For
	/// example, Walk during an attack returns -1 and the attack continues, while the forced
	/// GoToIdle afterwards succeeds.
	/// </summary>
	private float SetStateAndAnim(Constants.PlayerState newState, int animNumber, bool isForcing = false) {
		if((state != newState &&
		    state != Constants.PlayerState.kPlayerJumpingUp &&
		    state != Constants.PlayerState.kPlayerJumpingDown &&
		    state != Constants.PlayerState.kPlayerAttacking &&
		    state != Constants.PlayerState.kPlayerDead) ||
		   (isForcing && state != Constants.PlayerState.kPlayerDead)) {

			state = newState;
			return PlayAnimation(animNumber);
		}
		return -1f;
	}

	private void DoPhysics() {
		if (state == Constants.PlayerState.kPlayerWalking || 
		    state == Constants.PlayerState.kPlayerRunning) {

			// Forward is read before the turn below, so this step moves along the previous
			// heading.
			Vector3 moveDir = transform.TransformDirection(Vector3.forward);
			// Turns by movingVec.x degrees per second; Time.deltaTime gives the fixed step here
			// because this runs from FixedUpdate.
			myTransform.Rotate(0, movingVec.x * Time.deltaTime, 0);

			Vector3 velocity = moveDir * movingVec.y;
			
			// After half a second off the ground, vertical speed is forced downward or to zero: a
			// rigidbody rising at 3 is set to -3. Before that, vertical speed comes only from the
			// heading's tilt.
			if(inAirTime > 0.5f) {
				float yval = myRigidBody.velocity.y * 1f;

				if(yval > 0) {
					yval *= -1f;
				}

				velocity = new Vector3(velocity.x, yval, velocity.z);

			}

			// Velocity is overwritten every physics step, replacing whatever gravity or earlier
			// forces had added.
			myRigidBody.velocity = velocity;
		
		} else if(state == Constants.PlayerState.kPlayerJumpingUp) {
			// The force is scaled by the step time and is applied on every step for as long as the
			// state lasts.
			myRigidBody.AddForce(Vector3.up * Time.deltaTime * 30000f);

		}

		if(state == Constants.PlayerState.kPlayerJumpingDown) {
			myRigidBody.AddForce(Vector3.down * Time.deltaTime * 50000f);
		}
	}

	private void GetAllAnimations() {
		foreach(AnimationState state in model.animation) {
			animations.Add(state.name);
		}
	}

	/// <summary>
	/// Waits, then returns to idle unless the player died in the meantime; Attack passes isForcing
	/// true so the attacking state can end.
	/// </summary>
	private IEnumerator GoToIdle(float delay, bool isForcing = false) {
		yield return new WaitForSeconds(delay);

		if(state != Constants.PlayerState.kPlayerDead) {
			BecomeIdle(isForcing);
		}
	}

	/// <summary>
	/// Started by name from TakeDamage, so a later hit can stop it and start it again.
	/// </summary>
	private IEnumerator GoToIdleForced(float delay) {
		yield return new WaitForSeconds(delay);
		
		if(state != Constants.PlayerState.kPlayerDead) {
			BecomeIdle(true);
		}
	}

	private float PlayAnimation(int index) {
		model.animation.CrossFade(animations[index]);
		return model.animation.GetClip(animations[index]).length;
	}

	/// <summary>
	/// Clamps x and z separately to their limits every frame; y is left untouched.
	/// </summary>
	private void CheckLimits() {
		//x
		if(myTransform.position.x > xUpLimit) {
			myTransform.position = new Vector3(xUpLimit, myTransform.position.y, myTransform.position.z);
		} else if(myTransform.position.x < xDownLimit) {
			myTransform.position = new Vector3(xDownLimit, myTransform.position.y, myTransform.position.z);
		}

		//z
		if(myTransform.position.z > zUpLimit) {
			myTransform.position = new Vector3(myTransform.position.x, myTransform.position.y, zUpLimit);
		} else if(myTransform.position.z < zDownLimit) {
			myTransform.position = new Vector3(myTransform.position.x, myTransform.position.y, zDownLimit);
		}
	}

	private void UpdateAirTime() {
		if(!isGrounded) {
			inAirTime += Time.deltaTime;
		}
	}

	/// <summary>
	/// Every frame, each non-hyena Enemy within sphereRadius is marked not safe and is provoked
	/// when it allows it.
	/// </summary>
	private void CheckForEnemies() {
		if(state != Constants.PlayerState.kPlayerDead) {
			Collider[] enemies = Physics.OverlapSphere(collider.bounds.center, sphereRadius, enemyLayer.value);
			for(int i = 0; i < enemies.Length; i++) {
				if(enemies[i].gameObject.GetComponent<Enemy>()) {
					Enemy enemy = enemies[i].gameObject.GetComponent<Enemy>();

					//If not hyena
					if(enemy.extra != Constants.ExtraType.kExtraHyena) {
						if(enemy.CanProvoke()) {
							enemy.Provoked();
						}
					
						enemy.IsSafe = false;
					}
				}
			}
		}
	}

	private void RotateOnSlope() {
		RaycastHit hit;
		Ray ray = new Ray(collider.bounds.center, Vector3.down);
		
		if(Physics.Raycast(ray, out hit, collider.bounds.extents.y * 2f)) {
			Quaternion rot = Quaternion.FromToRotation(transform.up, hit.normal) * myTransform.rotation;
			rot.eulerAngles = new Vector3(rot.eulerAngles.x, rot.eulerAngles.y, myTransform.eulerAngles.z);

			myTransform.rotation = Quaternion.Lerp(myTransform.rotation, rot, Time.deltaTime * 1f);
		}
	}

	/// <summary>
	/// While idle, hurt or attacking, turns only the yaw toward the claimed enemy, closing about 5
	/// × deltaTime of the gap each frame.
	/// </summary>
	private void Look() {
		if(state == Constants.PlayerState.kPlayerIdle ||
		   state == Constants.PlayerState.kPlayerTakingDamage ||
		   state == Constants.PlayerState.kPlayerAttacking) {
			if(rotationTargetEnemy != null) {
				Quaternion wantedRot = Quaternion.LookRotation(rotationTargetEnemy.transform.position - myTransform.position);

				//To prevent rotation on horizontal axis
				wantedRot.eulerAngles = new Vector3(myTransform.eulerAngles.x, wantedRot.eulerAngles.y, myTransform.eulerAngles.z);

				myTransform.rotation = Quaternion.Slerp(myTransform.rotation, wantedRot, Time.deltaTime * 5f);
			}
		}
	}

	/// <summary>
	/// Claims the look target only when none is held. It returns true only for that claim and false
	/// otherwise, even when the same enemy asks again.
	/// </summary>
	public bool MakeLookAt(Enemy enemy) {
		if(rotationTargetEnemy == null) {
			rotationTargetEnemy = enemy;
			return true;
		} else {
			if(rotationTargetEnemy != enemy) {
				return false;
			} else {
				return false;
			}
		}
	}

	/// <summary>
	/// Releases the target only when the caller is the enemy that holds it.
	/// </summary>
	public void StopLookAt(Enemy enemy) {
		if(rotationTargetEnemy != null) {
			if(rotationTargetEnemy == enemy) {
				rotationTargetEnemy = null;
			}
		}
	}

	#endregion

	#region Public

	public Constants.PlayerState State {
		get {
			return state;
		}
	}

	/// <summary>
	/// Ignored until CameraRotationComplete. Input is scaled by speed: with GetSpeed 10 and input
	/// (1, 1), movingVec becomes (0.15, 0.3). The requested state picks walk, run or idle; a dead
	/// request leaves the state alone.
	/// </summary>
	public void Move(Vector2 movingVal, Constants.PlayerState currentState) {
		if(isCameraRotationComplete) {
			movingVec = movingVal;
			movingVec.x *= Controller.GetSpeed() * 0.015f;
			movingVec.y *= Controller.GetSpeed() * 0.03f;
			
			//Same as upward button press
			if(currentState == Constants.PlayerState.kPlayerWalking) {
				Walk();
			} else if(currentState == Constants.PlayerState.kPlayerRunning) {
				Run();
			} else {
				//If dead, it should handle it by itself.
				if(currentState != Constants.PlayerState.kPlayerDead) {
					BecomeIdle();
				}
			}
		}
	}

	public void BecomeIdle(bool isForcing = false) {
		SetStateAndAnim(Constants.PlayerState.kPlayerIdle, 0, isForcing);
	}

	public void Attack() {
		// The value is read before SetPlayerAttackType runs; 1 selects animation 3 and any other
		// value selects 4.
		int newValue = Controller.GetPlayerAttackType();
		Controller.SetPlayerAttackType();
		
		int animNum = 4;
		if(newValue == 1) {
			animNum = 3;
		}
		
		float wait = SetStateAndAnim(Constants.PlayerState.kPlayerAttacking, animNum);
		
		// A refused change (already attacking, jumping or dead) returns -1, so no damage, slowdown
		// or sound follows.
		if(wait >= 0) {
			//Reduce velocity while attacking
			myRigidBody.velocity /= 2f;
			
			StartCoroutine(GoToIdle(wait, true));

			bool playSound = false;

			// Hits every Enemy within 7.5 units, hyenas included, with the strength read in Start.
			Collider[] enemies = Physics.OverlapSphere(collider.bounds.center, 7.5f, enemyLayer.value);
			for(int i = 0; i < enemies.Length; i++) {
				if(enemies[i].gameObject.GetComponent<Enemy>()) {
					Enemy enemy = enemies[i].gameObject.GetComponent<Enemy>();
					enemy.ApplyDamage(damageValue);

					playSound = true;
				}
			}

			if(playSound) {
				attackSource.Play();
			}
		}
	}

	public void Die() {
		// Forced; after this, SetStateAndAnim refuses every change, including forced ones.
		SetStateAndAnim(Constants.PlayerState.kPlayerDead, 6, true);
		rigidbody.velocity = Vector3.zero;
	}

	public float GetXJoystickValue() {
		return movingVec.x;
	}

	public bool CanTakeDamage() {
		if(state == Constants.PlayerState.kPlayerDead) {
			return false;
		} else {
			return true;
		}
	}
	
	/// <summary>
	/// Only an idle player reacts. The forced change plays animation 5, and idle returns 0.05 s
	/// after the clip ends.
	/// </summary>
	public void TakeDamage() {
		if(state == Constants.PlayerState.kPlayerIdle) {
			float wait = SetStateAndAnim(Constants.PlayerState.kPlayerTakingDamage, 5, true) + 0.05f;

			// Stopping by name cancels the pending return from an earlier hit, so only the newest
			// timer runs.
			StopCoroutine("GoToIdleForced");
			StartCoroutine("GoToIdleForced", wait);
		}
	}

	/// <summary>
	/// Unlocks Move and starts enemy generation.
	/// </summary>
	public void CameraRotationComplete() {
		isCameraRotationComplete = true;

		GameController.SharedController().CallEnemyGenerator();
	}

	#endregion
}

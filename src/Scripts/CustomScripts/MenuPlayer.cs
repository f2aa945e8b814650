/*
 * After chaseStartDelay the player starts running and moving via hoMove, then after callEnemyDelay
 * more it calls enemy.Run.
 */
using UnityEngine;
using System.Collections;

public class MenuPlayer : MonoBehaviour {
	
	public MenuEnemy enemy;

	public string runAnimName;
	public float chaseStartDelay = 0.5f;
	public float callEnemyDelay = 3f;
	public float runSpeed = 1f;

	void Start() {
		animation[runAnimName].speed = runSpeed;

		StartCoroutine(Chase());
	}

	IEnumerator Chase() {
		yield return new WaitForSeconds(chaseStartDelay);

		animation.Play(runAnimName);
		gameObject.GetComponent<hoMove>().StartMove();

		// The enemy starts after both delays, e.g. 0.5 + 3 = 3.5 seconds after Start with
		// defaults.
		StartCoroutine(CallEnemy());
	}

	IEnumerator CallEnemy() {
		yield return new WaitForSeconds(callEnemyDelay);
		
		enemy.Run();
	}
}

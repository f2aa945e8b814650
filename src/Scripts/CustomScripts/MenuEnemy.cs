/*
 * Sets run animation speed at start; Run cross-fades to running and starts hoMove movement.
 */
using UnityEngine;

public class MenuEnemy : MonoBehaviour {

	public string runAnimName;
	public float runAnimSpeed = 1.0f;

	void Start() {
		animation[runAnimName].speed = runAnimSpeed;
	}

	public void Run() {
		animation.CrossFade(runAnimName);
		gameObject.GetComponent<hoMove>().StartMove();
	}
}

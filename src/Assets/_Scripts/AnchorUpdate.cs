/*
 * Empty MonoBehaviour component; its Start method does nothing.
 */
using UnityEngine;

public class AnchorUpdate : MonoBehaviour {

	void Start () {
	
	}
	
}

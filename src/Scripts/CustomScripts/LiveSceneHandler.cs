/*
 * Shows the combination object at the index Controller returns, then calls UpdateCombinationValue.
 */
using UnityEngine;

public class LiveSceneHandler : MonoBehaviour {

	public GameObject[] liveCombinations;

	void Start() {
		int val = Controller.GetCombinationValue();

		liveCombinations[val].SetActive(true);

		Controller.UpdateCombinationValue();
	}
}

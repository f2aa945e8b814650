/*
 * On start, activates one random rain object when the saved rain count is a nonzero multiple of 5.
 */
using UnityEngine;

public class EffectsHandler : MonoBehaviour {

    public GameObject [] rainEffects;

	// Use this for initialization
	void Start () {
        PlaceRain();
	}

    private void PlaceRain()
    {
        // Read before the increment.
        int count = Controller.GetRainCount();        
        Controller.SetRainCount();

        if (count % 5 == 0 && count > 1)
        {
            GameObject rainObj = rainEffects[Random.Range(0, rainEffects.Length)];
            rainObj.SetActive(true);
        }
    }
	
}

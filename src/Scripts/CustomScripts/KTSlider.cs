/*
 * Wraps a UISlider as a countdown: Init sets the full time, and UpdateSlider, called by its owner
 * each frame, drains it by elapsed time and raises SliderEmpty once at zero. SetValue instead
 * shows a plain ratio.
 */
using UnityEngine;

public class KTSlider : MonoBehaviour {
	public delegate void KTSliderDelegate();
	public event KTSliderDelegate SliderEmpty;

	private UISlider slider;
	
	private bool canUpdateSlider;
	private float maxValue;
	private float changingVal;

	private void Start() {
		AssignSlider();
	}

	private void AssignSlider() {
		if(slider == null) {
			slider = gameObject.GetComponent<UISlider>();
		}
	}

	public void Init(float val) {
		maxValue = val;
		changingVal = val;

		if(slider == null) {
			slider = gameObject.GetComponent<UISlider>();
		}

		canUpdateSlider = true;
	}

	public void UpdateSlider() {
		if(canUpdateSlider) {
			changingVal -= Time.deltaTime;
			// Init(10) followed by 2.5 s of updates gives 7.5 / 10 = 0.75.
			slider.value = changingVal / maxValue;

			if(changingVal <= 0f) {
				canUpdateSlider = false;
				if(SliderEmpty != null) {
					SliderEmpty();
				}
			}
		}
	}

	public void SetValue(int curValue, int maxValue) {
		AssignSlider();
		// The cast comes before the division, so 3 of 10 gives 0.3 rather than integer 0.
		float val = (float)curValue / maxValue;
		slider.value = val;
	}

	public void UpdateSliderValue(float val) {
		// Clamped at 0; the event then fires on the next UpdateSlider.
		changingVal -= val;
		if(changingVal < 0f) {
			changingVal = 0f;
		}
	}
}

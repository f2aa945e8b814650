/*
 * Init sets the message and shows the popup; Hide hides it; IsPopupActive reads activeSelf.
 */
using UnityEngine;

public class Popup : MonoBehaviour {
	public UILabel messageLabel;

	void Start () {
	
	}

	public void Init(string text) {
		messageLabel.text = text;
		gameObject.SetActive(true);
	}

	public void Hide() {
		gameObject.SetActive(false);
	}

	public bool IsPopupActive() {
		return gameObject.activeSelf;
	}
}

/*
 * Shows a level button's number, a lock icon when locked, and star sprites when unlocked, with
 * stars beyond the earned count switched to their background variant.
 */
using UnityEngine;

public class LevelButton : MonoBehaviour {

	public UISprite[] starSprites;
	public UISprite lockSprite;
	public UILabel numberLabel;

	void Start () {
	
	}

	public void Init(int levelNumber, bool isUnlocked, int stars) {
		numberLabel.text = levelNumber.ToString();
		lockSprite.gameObject.SetActive(!isUnlocked);

		if(isUnlocked) {
			for(int i = 0; i < starSprites.Length; i++) {
				string spriteName = starSprites[i].spriteName;

				// Stars at index stars and above get the background sprite, e.g. stars = 2 with
				// three sprites suffixes only index 2; the Contains check stops a repeat Init from
				// appending the suffix twice.
				if(i + 1 > stars) {
					if(!spriteName.Contains("Background")) {
						spriteName += "_Background";
					}
				}

				starSprites[i].spriteName = spriteName;
			}
		} else {
			for(int i = 0; i < starSprites.Length; i++) {
				starSprites[i].gameObject.SetActive(false);
			}
		}
	}

}

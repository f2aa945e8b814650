/*
 * Runs the main menu: it fills labels, stat bars and level buttons from Controller, slides pairs
 * of panels in and out with iTween, and sells stat upgrades for currency. Every panel change goes
 * through Move, which refuses while a popup is open or another slide is running. Starting a game
 * sets the scene name first and then slides to the loading panel, and the scene loads when that
 * slide completes. Rewarded videos add currency through a completion callback registered with
 * AdManager.
 */
using UnityEngine;

public class Menu : MonoBehaviour {

	public float XNegValue;
	public float XPosValue;
	public float YNegValue;
	public float YPosValue;

	public Transform mainMenuTransform;
	public Transform killsMenuTransform;
	public Transform upgradesMenuTransform;
	public Transform adventuresMenuTransform;
	public Transform loadingMenuTransform;
	public Transform battlesMenuTransform;

	public Transform strengthBarGroup;
	public Transform speedBarGroup;
	public Transform staminaBarGroup;

	public Popup upgradesPopup;

	public Transform levelButtons;

	public UILabel totalKillsLabel;

	public UILabel strengthUpgradePriceLabel;
	public UILabel speedUpgradePriceLabel;
	public UILabel staminaUpgradePriceLabel;

	public UILabel availableCurrencyLabel;
	public UILabel totalCurrencyLabel;

	public UILabel rewardVideoLabel;

	public UILabel[] killCounterLabels;

	private string sceneToLoad;
	
	private bool isMoving;

	#region Callbacks

	private void Start() {
		// Must come before UpdateData, which reads all of its values from Controller.
		Controller.Init();

		isMoving = false;
		sceneToLoad = null;

		UpdateData();

		// One-shot flag: it is cleared here, then the upgrades panel is shown without animation.
		if(Controller.shouldSwitchToUpgrades) {
			Controller.shouldSwitchToUpgrades = false;
			ShowUpgradesMenu(true);
		}

		// The interstitial check runs one second after the menu opens.
		Invoke("CheckForStartingAd", 1f);
	}

	private void CheckForStartingAd() {
		if(!Controller.isProVersion && Controller.canPlayStartingAd) {
			AdManager.ShowInterstial();
		}
	}

	private void UpdateData() {
		totalKillsLabel.text = Controller.GetTotalKills().ToString();

		totalCurrencyLabel.text = Controller.GetTotalCurrency().ToString();
		availableCurrencyLabel.text = Controller.GetCurrency().ToString();

		rewardVideoLabel.text = Controller.GetRewardVideoValue().ToString();

		for(int i = 0; i < killCounterLabels.Length; i++) {
			// Labels are filled in array order for kill slots 1, 2, 3 and onward.
			killCounterLabels[i].text = Controller.GetKills(i + 1).ToString();
		}

		for(int i = 0; i < levelButtons.childCount; i++) {
			// Buttons must be children named LevelButton_1 up to the child count; level numbers
			// start at 1.
			LevelButton button = levelButtons.FindChild("LevelButton_" + (i + 1)).gameObject.GetComponent<LevelButton>();

			bool isUnlocked = Controller.IsAdventureUnlocked(i + 1);
			int stars = Controller.GetLevelStars(i + 1);

			button.Init(i + 1, isUnlocked, stars);
		}

		int strengthPoints = Controller.GetStrengthPoints();
		int speedPoints = Controller.GetSpeedPoints();
		int staminaPoints = Controller.GetStaminaPoints();

		UpdateBars(strengthBarGroup, strengthPoints);
		UpdateBars(speedBarGroup, speedPoints);
		UpdateBars(staminaBarGroup, staminaPoints);

		// At 10 points the price label's parent is hidden and no price is shown.
		if(strengthPoints >= 10) {
			strengthUpgradePriceLabel.transform.parent.gameObject.SetActive(false);
		} else {
			strengthUpgradePriceLabel.text = Controller.GetStrengthUpgradePrice().ToString();
		}

		if(speedPoints >= 10) {
			speedUpgradePriceLabel.transform.parent.gameObject.SetActive(false);
		} else {
			speedUpgradePriceLabel.text = Controller.GetSpeedUpgradePrice().ToString();
		}

		if(staminaPoints >= 10) {
			staminaUpgradePriceLabel.transform.parent.gameObject.SetActive(false);
		} else {
			staminaUpgradePriceLabel.text = Controller.GetStaminaUpgradePrice().ToString();
		}
	}

	/// <summary>
	/// Children must be named Bar_1 onward. With 3 points, Bar_1 to Bar_3 are shown and the rest
	/// are hidden.
	/// </summary>
	private void UpdateBars(Transform barsParent, int currentValue) {
		for(int i = 0; i < barsParent.childCount; i++) {
			GameObject bar = barsParent.FindChild("Bar_" + (i + 1)).gameObject;
			if(currentValue >= (i + 1)) {
				bar.SetActive(true);
			} else {
				bar.SetActive(false);
			}
		}
	}

	#endregion

	#region Motion

	/// <summary>
	/// Slides both panels to local positions. The call is dropped, not queued, when a popup is
	/// showing or a slide is in progress, and isMoving stays true until MovementComplete runs.
	/// </summary>
	private void Move(Transform panel1, Transform panel2, Vector2 panel1TargetPos, Vector2 panel2TargetPos, bool isInstant = false) {
		if(!IsPopupShowing() && !isMoving) {
			isMoving = true;

			if(isInstant) {
				panel1.transform.localPosition = panel1TargetPos;
				panel2.transform.localPosition = panel2TargetPos;

				MovementComplete();
			} else {
				// Both tweens call MovementComplete when they finish, so it runs twice per
				// animated slide.
				iTween.MoveTo(panel1.gameObject, iTween.Hash("time", 0.5f,
				                                             "islocal", true,
				                                             "x", panel1TargetPos.x,
				                                             "y", panel1TargetPos.y,
				                                             "easetype", iTween.EaseType.easeInOutQuad,
				                                             "onCompleteTarget", this.gameObject,
				                                             "onComplete", "MovementComplete"));
				
				
				iTween.MoveTo(panel2.gameObject, iTween.Hash("time", 0.5f,
				                                             "islocal", true,
				                                             "x", panel2TargetPos.x,
				                                             "y", panel2TargetPos.y,
				                                             "easetype", iTween.EaseType.easeInOutQuad,
				                                             "onCompleteTarget", this.gameObject,
				                                             "onComplete", "MovementComplete"));

			}
		}
	}

	private void MovementComplete() {
		isMoving = false;

		// The name is cleared before loading, so the second completion callback does not load the
		// scene again.
		if(sceneToLoad != null) {
			string str = sceneToLoad;
			sceneToLoad = null;

			Resources.UnloadUnusedAssets();

			Application.LoadLevel(str);
		}
	}

	#endregion

	#region Load State

	/// <summary>
	/// Deducts the price when it is affordable. With 50 currency, a price of 30 leaves 20 and
	/// returns true, while a price of 60 changes nothing and returns false.
	/// </summary>
	private bool CanUpdate(int price) {
		int currency = Controller.GetCurrency();
		if(currency >= price) {
			Controller.UpdateCurrency(-price);
			return true;
		} else {
			return false;
		}
	}

	private void PlayUpgradeSound() {
		// Plays only when an AudioSource is attached.
		if(audio) {
			audio.Play();
		}
	}

	private void ShowLowMeatPopup() {
		if(AdManager.IsRewardedVideoAvailable()) {
			upgradesPopup.Init("Not enough meat\nunits to upgrade.\n\nWatch video to earn\nfree meat units.");
		} else {
			upgradesPopup.Init("Not enough meat\nunits to upgrade.");
		}
	}

	/// <summary>
	/// Grants the current reward value, updates that value, refreshes the labels and unregisters
	/// itself, so one video pays once.
	/// </summary>
	private void RewardedVideoComplete() {
		Controller.UpdateCurrency(Controller.GetRewardVideoValue());
		Controller.UpdateRewardVideoValue();
		
		UpdateData();

		AdManager.UnRegisterRewardVideoCompletion();
	}

	private bool IsPopupShowing() {
		return upgradesPopup.IsPopupActive();
	}

	#endregion

	#region Public methods

	private void StartGame(Transform currentMenuTransform) {
		// Set before Move, so MovementComplete loads this scene once the slide to the loading
		// panel ends.
		sceneToLoad = "GamePlayScene";
		Move(currentMenuTransform, loadingMenuTransform, new Vector2(XNegValue, 0f), new Vector2(0f, 0f), false);
	}

	//Menu animation calls

	public void ShowKillsMenu() {
		// Kills and upgrades panels enter while main slides to XPosValue and leave toward
		// XNegValue; adventures and battles mirror this.
		Move(mainMenuTransform, killsMenuTransform, new Vector2(XPosValue, 0f), new Vector2(0f, 0f), false);
	}

	public void HideKillsMenu() {
		Move(mainMenuTransform, killsMenuTransform, new Vector2(0f, 0f), new Vector2(XNegValue, 0f), false);
	}

	public void ShowUpgradesMenu(bool isInstant = false) {
		// The rewarded video is cached each time the upgrades panel opens.
		AdManager.CacheRewardedVideo();
		Move(mainMenuTransform, upgradesMenuTransform, new Vector2(XPosValue, 0f), new Vector2(0f, 0f), isInstant);
	}
	
	public void HideUpgradesMenu() {
		Move(mainMenuTransform, upgradesMenuTransform, new Vector2(0f, 0f), new Vector2(XNegValue, 0f), false);
	}

	public void ShowAdventuresMenu() {
		Move(mainMenuTransform, adventuresMenuTransform, new Vector2(XNegValue, 0f), new Vector2(0f, 0f), false);
	}

	public void HideAdventuresMenu() {
		Move(mainMenuTransform, adventuresMenuTransform, new Vector2(0f, 0f), new Vector2(XPosValue, 0f), false);
	}

	public void ShowBattlesMenu() {
		Move(mainMenuTransform, battlesMenuTransform, new Vector2(XNegValue, 0f), new Vector2(0f, 0f), false);
	}
	
	public void HideBattlesMenu() {
		Move(mainMenuTransform, battlesMenuTransform, new Vector2(0f, 0f), new Vector2(XPosValue, 0f), false);
	}

	public void HideUpgradesPopup() {
		upgradesPopup.Hide();
	}

	public void StartWildPlay() {
		Controller.SetGameType(Constants.GameType.kGameTypeNormal);
		StartGame(mainMenuTransform);
	}

	public void StartBattle(Constants.EnemyType type) {
		Controller.SetGameType(Constants.GameType.kGameTypeBattles);
		Controller.SetBattleType(type);
		StartGame(battlesMenuTransform);
	}

	public void UpgradeStength() {
		// CanUpdate has already charged the price by the time the stat is raised; labels refresh
		// straight after.
		if(CanUpdate(Controller.GetStrengthUpgradePrice())) {
			Controller.UpdateStrength();

			UpdateData();

			PlayUpgradeSound();
		} else {
			ShowLowMeatPopup();
		}
	}

	public void UpgradeSpeed() {
		if(CanUpdate(Controller.GetSpeedUpgradePrice())) {
			Controller.UpdateSpeed();
			
			UpdateData();

			PlayUpgradeSound();
		} else {
			ShowLowMeatPopup();
		}
	}

	public void UpgradeStamina() {
		if(CanUpdate(Controller.GetStaminaUpgradePrice())) {
			Controller.UpdateStamina();
			
			UpdateData();

			PlayUpgradeSound();
		} else {
			ShowLowMeatPopup();
		}
	}

	public void LoadAdventure(int num) {
		// A locked level only logs a message and changes nothing else.
		bool isUnlocked = Controller.IsAdventureUnlocked(num);

		if(isUnlocked) {
			Controller.SetGameType(Constants.GameType.kGameTypeAdventures);
			Controller.adventureNumber = num;

			StartGame(adventuresMenuTransform);
		} else {
			print ("still locked " + num);
		}
	}

	public void ShowRewardedVideo() {
		if(!IsPopupShowing()) {
			// Completion is registered only when the video actually starts.
			bool isPlaying = AdManager.ShowRewardedVideo();
			
			if(isPlaying) {
				AdManager.RegisterRewardVideoCompletion(RewardedVideoComplete);

				// Off Android and iPhone, the reward is granted at once instead of waiting for a
				// callback.
				if(Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer) {
					RewardedVideoComplete();
				}
				
			} else {
					// Shown when no video could start.
					upgradesPopup.Init("Video not\navailable.\n\nTry again\nLater.");
			}
		}
	}

	#endregion
}

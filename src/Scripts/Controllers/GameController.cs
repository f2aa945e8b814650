/*
 * Runs one play session: it picks battle, adventure or other mode from the static Controller,
 * starts the session and steers the player from joystick or keyboard input. It counts kills
 * through UpdateData and ends the session once through ShowGameOverItems. Everything is gated by
 * the state field, which moves from NotStarted to Started (after a mobile message delay, at once
 * on other platforms, or via AdventuresPlayClicked), toggles with Paused, and ends in Ended.
 * Stamina running out ends the session as a loss; meeting the battle enemy count or every
 * adventure kill target ends it as a win. Other scripts reach the scene's controller through
 * SharedController.
 */
using UnityEngine;
using System.Collections;

public class GameController : MonoBehaviour
{
    public KTPlayer player;
    public EnemyGenerator enemyGenerator;
    public SoundManager soundManager;
    public KTSlider staminaSlider;
    public AdventuresPanel adventuresPanel;
    public GameObject pausePanel;
    public GameObject gameOverPanel;
    public GameObject messagePanel;
    public GameObject gameOverExtraItems;
    public GameObject upgradeButton;
    public UILabel currencyLabel;
    public UILabel gameOverLabel;
    public Transform gameOverSpriteTransform;
    public float maxTerrainXPos;
    public float maxTerrainZPos;
    public float gameOverNormalYPos = 60;
    public float gameOverSpecialYPos = 140;
    public Vector2 keyboardSpeed;
    
    /// <summary>
    /// Only the first controller to wake is stored; later instances leave this reference unchanged.
    /// </summary>
    private static GameController sharedInstance;
    private bool isUsingControls;
    private bool isUsingKeyboard;
    private int collectedCurrency;
    private int battleWonCount;
    private int adventuresCompleteBonus;
    /// <summary>
    /// CanInteract and HasGameStarted are computed from this, so input and stamina drain depend on
    /// it.
    /// </summary>
    private Constants.GameState state;
    private Constants.ExtraType adventuresExtra;
    /// <summary>
    /// Parallel to adventuresCompleteValues: index i holds the target enemy type whose remaining
    /// kill count is at index i.
    /// </summary>
    private Constants.EnemyType[] adventuresEnemyTypes;
    private Constants.EnemyType adventuresEnemyParent;
    /// <summary>
    /// Remaining kills per target, decremented by RegisterAdventure and never below zero; all zero
    /// means the adventure is complete.
    /// </summary>
    private int[] adventuresCompleteValues;
    private int extraCount;

    private void Awake()
    {
        if(sharedInstance == null)
        {
            sharedInstance = this;
        }
    }

    private void OnEnable()
    {
        // The handler is removed in OnDisable so a disabled controller never reacts to an empty
        // slider.
        staminaSlider.SliderEmpty += SliderEmpty;
    }

    private void OnDisable()
    {
        staminaSlider.SliderEmpty -= SliderEmpty;
    }
    
    private void Start()
    {
        // Controller is initialised first because every later step in Start reads game type, time
        // or adventure data from it.
        Controller.Init();
        isUsingControls = false;
        collectedCurrency = 0;
        battleWonCount = 0;
        adventuresCompleteBonus = 0;
        extraCount = 0;
        int time = Controller.GetGameTime();
        staminaSlider.Init(time);
        // A zero value only refreshes the currency label to 0; kills are counted only for positive
        // values.
        UpdateData(0, Constants.EnemyType.kEnemyNone, Constants.ExtraType.kExtraNone);
        state = Constants.GameState.kGameStateNotStarted;
        Constants.ExtraType extra = Constants.ExtraType.kExtraNone;
        adventuresExtra = extra;
        adventuresEnemyParent = Constants.EnemyType.kEnemyNone;
        if(Controller.GetGameType() != Constants.GameType.kGameTypeAdventures)
        {
            Controller.UpdateGamePlayCount();

            // On mobile the game stays NotStarted until HideMessagePanel finishes, so no input or
            // stamina drain happens during the message.
            if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                messagePanel.SetActive(true);
                StartCoroutine(HideMessagePanel());
            }
            else
            {
                state = Constants.GameState.kGameStateStarted;
            }
            
            if(Controller.GetGameType() == Constants.GameType.kGameTypeBattles)
            {
                soundManager.PlayBattleStartSound();
            }
        }
        else
        {
            Constants.AdventuresData data = Controller.GetAdventuresData();
            string heading = data.Heading();
            string description = data.Description();
            adventuresCompleteBonus = data.BonusValue();
            extra = data.Extra();
            extraCount = data.ExtraCount();
            adventuresExtra = extra;
            // KillCount decides the loop length and TargetType is read at the same indices, so
            // both arrays need at least that many entries; TargetType()[0] needs a non-empty
            // array.
            adventuresCompleteValues = new int[data.KillCount().Length];
            adventuresEnemyTypes = new Constants.EnemyType[data.TargetType().Length];
            adventuresEnemyParent = data.TargetType()[0];
            for(int i = 0; i < adventuresCompleteValues.Length; i++)
            {
                adventuresCompleteValues[i] = data.KillCount()[i];
                adventuresEnemyTypes[i] = data.TargetType()[i];
            }
            // The session stays NotStarted until the player presses play on this panel, which
            // calls AdventuresPlayClicked.
            adventuresPanel.Init(Constants.AdventuresPanelType.kAdventuresPanelStart, "Adventure "+Controller.adventureNumber,
                heading, description, -1);
        }
    }

    private void Update()
    {
        // Stamina drains and the keyboard is read only in the Started state; paused and ended
        // sessions skip both.
        if(CanInteract && HasGameStarted)
        {
            staminaSlider.UpdateSlider();
            CheckKeyboardControls();
        }
    }

    private void OnDestroy()
    {
        if(sharedInstance != null)
        {
            GameObject.Destroy(sharedInstance);
        }
    }

    private void SliderEmpty()
    {
        // A loss in any mode; the state guard in ShowGameOverItems keeps the end sequence from
        // running a second time.
        player.Die();
        if(Controller.GetGameType() == Constants.GameType.kGameTypeBattles)
        {
            gameOverLabel.text = "You Lost, Try Again";
            soundManager.PlayLoseSound();
        }
        ShowGameOverItems();
    }

    private void BattleWon()
    {
        ShowGameOverItems();
        gameOverLabel.text = "You Won!";
        soundManager.PlayWinSound();
    }

    /// <summary>
    /// Runs the end sequence only once per session, because state is set to Ended before anything
    /// else. Only a completed adventure passes 3 stars; the default -1 from a loss shows the failed
    /// panel.
    /// </summary>
    private void ShowGameOverItems(int stars = -1)
    {
        if(state != Constants.GameState.kGameStateEnded)
        {
            state = Constants.GameState.kGameStateEnded;
            enemyGenerator.StopGeneration();
            if(Controller.GetGameType() == Constants.GameType.kGameTypeAdventures)
            {
                if(stars == 3)
                {
                    // The bonus goes through UpdateData, which may count a kill again, but state
                    // is already Ended so no second end sequence starts.
                    UpdateData(adventuresCompleteBonus);
                    Controller.UpdateCurrency(adventuresCompleteBonus);
                    adventuresPanel.Init(Constants.AdventuresPanelType.kAdventuresPanelCompleted, "Adventure Complete", string.Empty,
                    "Well Done Hyena", 3);
                    Controller.UnlockAdventure(Controller.adventureNumber+1);
                    Controller.SetAventureStars(Controller.adventureNumber, 3);
                    player.BecomeIdle(true);
                    soundManager.PlayWinSound();
                }
                else
                {
                    adventuresPanel.Init(Constants.AdventuresPanelType.kAdventuresPanelFailed, "Adventure Failed", string.Empty,
                    "Try Again Hyena", 0);
                    soundManager.PlayLoseSound();
                }
            }
            else
            {
                gameOverPanel.SetActive(true);
                
                int strength = Controller.GetStrengthPoints();
                int speed = Controller.GetSpeedPoints();
                int stamina = Controller.GetStaminaPoints();
                // The upgrade button is hidden only when strength, speed and stamina are each at
                // least 10.
                if(strength >= 10 && speed >= 10 && stamina >= 10)
                {
                    upgradeButton.SetActive(false);
                }
                UpdateGameOverUI();  
            }
            int playCount = Controller.GetGamePlayCount();
            // An interstitial is shown on play counts 3, 6, 9 and so on; a count of 0 is excluded.
            if((playCount %3) == 0 && playCount > 1)
            {
                AdManager.ShowInterstial();
            }     
        }
    }

    private void UpdateGameOverUI()
    {
        int playCount = Controller.GetGamePlayCount();
        float yPos = 0;
        // The extra items show on the first play, and on the 3rd or 5th play only if stamina
        // points are 3 or less; for example count 3 with stamina 5 gives the normal position.
        if(playCount == 1 || ((playCount == 3 || playCount == 5) && Controller.GetStaminaPoints() <= 3))
        {
            gameOverExtraItems.SetActive(true);
            yPos = gameOverSpecialYPos;
        }
        else
        {
            yPos = gameOverNormalYPos;
        }

        gameOverSpriteTransform.transform.localPosition = new Vector3(gameOverSpriteTransform.localPosition.x, 
            yPos, gameOverSpriteTransform.localPosition.z);
    }

    private void LoadLevel(string levelName)
    {
        // Unpausing first puts Time.timeScale back to 1, because timeScale is global and would
        // stay at 0 in the loaded scene.
        if(pausePanel.activeSelf)
        {
            PauseGame(false);
        }

        if(gameOverPanel.activeSelf)
        {
            gameOverPanel.SetActive(false);
        }

        if(adventuresPanel.gameObject.activeSelf)
        {
            adventuresPanel.gameObject.SetActive(false);
        }
        messagePanel.SetActive(true);
        Resources.UnloadUnusedAssets();
        Application.LoadLevel(levelName);
    }

    private IEnumerator HideMessagePanel()
    {
        // WaitForSeconds counts scaled time, so a timeScale of 0 would hold the message panel
        // open.
        yield return new WaitForSeconds(4.5f);
        messagePanel.SetActive(false);
        state = Constants.GameState.kGameStateStarted;
    } 
    
    public static GameController SharedController()
    {
        return sharedInstance;
    }

    public bool UsingControls
    {
        get{return isUsingControls;}
    }

    /// <summary>
    /// Maps each enemy type to a fixed number from 1 to 9; any other type, including kEnemyNone,
    /// gives 0.
    /// </summary>
    public int GetEnemyTypeNumber(Constants.EnemyType type)
    {
        int enemyType = 0;
        switch(type)
        {
            case Constants.EnemyType.kEnemyWarthog:
                enemyType = 4;
                break;

            case Constants.EnemyType.kEnemyGazelle:
                enemyType = 2;
                break;

            case Constants.EnemyType.kEnemyZebra:
                enemyType = 3;
                break;

            case Constants.EnemyType.kEnemyHyena:
                enemyType = 5;
                break;

            case Constants.EnemyType.kEnemyLion:
                enemyType = 9;
                break;

            case Constants.EnemyType.kEnemyElephant:
                enemyType = 7;
                break;

            case Constants.EnemyType.kEnemyRhino:
                enemyType = 6;
                break;

            case Constants.EnemyType.kEnemyRabbit:
                enemyType = 1;
                break;

            case Constants.EnemyType.kEnemyCheetah:
                enemyType = 8;
                break;
        }
        return enemyType;
    }

    /// <summary>
    /// Returns the enemy name as a string; any type not listed gives an empty string.
    /// </summary>
    public string GetEnemyTag(Constants.EnemyType type)
    {
        string enemyType = string.Empty;
        switch(type)
        {
            case Constants.EnemyType.kEnemyWarthog:
                enemyType = "Warthog";
                break;

            case Constants.EnemyType.kEnemyGazelle:
                enemyType = "Gazelle";
                break;

            case Constants.EnemyType.kEnemyZebra:
                enemyType = "Zebra";
                break;

            case Constants.EnemyType.kEnemyHyena:
                enemyType = "Hyena";
                break;

            case Constants.EnemyType.kEnemyLion:
                enemyType = "Lion";
                break;

            case Constants.EnemyType.kEnemyElephant:
                enemyType = "Elephant";
                break;

            case Constants.EnemyType.kEnemyRhino:
                enemyType = "Rhino";
                break;

            case Constants.EnemyType.kEnemyRabbit:
                enemyType = "Rabbit";
                break;

            case Constants.EnemyType.kEnemyCheetah:
                enemyType = "Cheetah";
                break;
        }
        return enemyType;
    }

    /// <summary>
    /// Adds val to the shown currency. Only a positive val counts as a defeated enemy, as a battle
    /// win step or an adventure kill; type and extra matter only in adventures.
    /// </summary>
    public void UpdateData(int val, Constants.EnemyType type = Constants.EnemyType.kEnemyNone, 
        Constants.ExtraType extra = Constants.ExtraType.kExtraNone)
    {
        collectedCurrency += val;
        currencyLabel.text = collectedCurrency.ToString();
        if(val > 0)
        {
            if(Controller.GetGameType() == Constants.GameType.kGameTypeBattles)
            {
                UpdateBattleWonCount();
            }
            else if(Controller.GetGameType() == Constants.GameType.kGameTypeAdventures)
            {
                UpdateAdventuresCount(type, extra);
            }
        }
    }

    /// <summary>
    /// Counts a hyena kill with the hyena extra, but only when the current adventure's extra is the
    /// hyena type.
    /// </summary>
    public void CheckForMateAdventure()
    {
        if(adventuresExtra == Constants.ExtraType.kExtraHyena)
        {
            UpdateAdventuresCount(Constants.EnemyType.kEnemyHyena, adventuresExtra);
        }
    }

    public void ReduceEnemies(Enemy enemy)
    {
        enemyGenerator.ReduceEnemies(enemy);
    }

    public void PauseGame(bool isPaused)
    {
        // Paused keeps HasGameStarted true but makes CanInteract false, and timeScale 0 freezes
        // scaled time.
        if(isPaused)
        {
            state = Constants.GameState.kGameStatePaused;
            Time.timeScale = 0;
        }
        else
        {
            // Unpausing always returns to Started, whatever the state was before the pause.
            state = Constants.GameState.kGameStateStarted;
            Time.timeScale = 1;
        }
        pausePanel.SetActive(isPaused);
    }

    public void HomePressed()
    {
        LoadLevel("MenuScene");
    }

    public void RestartPressed()
    {
        // Restarting reloads the scene that is loaded now.
        LoadLevel(Application.loadedLevelName);
    }

    public void ApplyPlayerDamage(int damageValue)
    {
        staminaSlider.UpdateSliderValue(damageValue);
    }

    private void UpdateBattleWonCount()
    {
        battleWonCount++;

        // The test is for exact equality, so the battle is won when the count reaches
        // battleEnemyCount, and later kills cannot start it again.
        if(battleWonCount == Controller.battleEnemyCount)
        {
            BattleWon();
        }
    }

    /// <summary>
    /// Uses the first target index whose type matches and whose extra matches the adventure's
    /// extra; kExtraCount as the adventure extra accepts any extra. The break stops one kill from
    /// decreasing more than one target.
    /// </summary>
    private void UpdateAdventuresCount(Constants.EnemyType type, Constants.ExtraType extra)
    {
        for(int i = 0; i < adventuresEnemyTypes.Length; i++)
        {
            if(adventuresEnemyTypes[i] == type)
            {
                if(extra == adventuresExtra || adventuresExtra == Constants.ExtraType.kExtraCount)
                {
                    RegisterAdventure(type, i);
                    break;
                }
            }
        }
    }

    private void RegisterAdventure(Constants.EnemyType type, int index)
    {
        // Counts stop at zero, so extra kills of an already met target do nothing.
        if(adventuresCompleteValues[index] > 0)
        {
            adventuresCompleteValues[index]--;
        }

        if(ShouldEndAdventure())
        {
            ShowGameOverItems(3);
        }
    }

    /// <summary>
    /// Adds up the remaining counts, which are never negative, so the sum is zero only when every
    /// target is met: [2,0] sums to 2 and continues, [0,0] ends it. An empty array also sums to
    /// zero.
    /// </summary>
    private bool ShouldEndAdventure()
    {
        int zerocount = 0;
        for(int i = 0; i < adventuresCompleteValues.Length; i++)
        {
            zerocount += adventuresCompleteValues[i];
        }

        if(zerocount == 0)
        {
            return true;
        }
        return false;
    }

    public void AdventuresPlayClicked()
    {
        // Before the start this only closes the panels and starts play; after the end the same
        // button moves to the next adventure, up to maxAdventures, and reloads the scene.
        if(!HasGameStarted)
        {
            messagePanel.SetActive(false);
            adventuresPanel.gameObject.SetActive(false);
            state = Constants.GameState.kGameStateStarted;
        }
        else
        {
            if(Controller.adventureNumber < Controller.maxAdventures)
            {
                Controller.adventureNumber++;
            }
            RestartPressed();
        }
    }

    public void PlayBackgroundSound(bool isDay)
    {
        soundManager.PlayBackgroundSound(isDay);
    }

    public void CallEnemyGenerator()
    {
        // Outside adventures these are the defaults set in Start: no extra, count 0 and no parent
        // enemy.
        enemyGenerator.Init(adventuresExtra, extraCount, adventuresEnemyParent);
    }

    public void UpgradesPressed()
    {
        // The flag is set before HomePressed loads the menu scene.
        Controller.shouldSwitchToUpgrades = true;
        HomePressed();
    }

    private void On_JoystickMoveStart(MovingJoystick move)
    {
        if (CanInteract && HasGameStarted)
        {
            Move(new Vector2(move.joystickValue.x, move.joystickValue.y), move.joystickAxis.y);
            // Marks that movement input is active, which other scripts read through UsingControls.
            isUsingControls = true;
        }
    }
    
    private void On_JoystickMove(MovingJoystick move)
    {
        if (CanInteract && HasGameStarted)
        {
            Move(new Vector2(move.joystickValue.x, move.joystickValue.y), move.joystickAxis.y);
        }
    }
    
    private void On_JoystickMoveEnd(MovingJoystick move)
    {
        if (CanInteract && HasGameStarted)
        {
            // Releasing the joystick stops the player and clears the controls flag.
            player.Move(Vector2.zero, Constants.PlayerState.kPlayerIdle);
            isUsingControls = false;
        }
    }

    /// <summary>
    /// A vertical axis of 0.5 or more runs, anything lower walks: 0.7 runs, 0.3 or a negative value
    /// walks.
    /// </summary>
    private void Move(Vector2 movingVal, float yAxis)
    {
        Constants.PlayerState moveState = Constants.PlayerState.kPlayerWalking;

        if(yAxis >= 0.5f)
        {
            moveState = Constants.PlayerState.kPlayerRunning;
        }

        player.Move(movingVal, moveState);
    }
    
    private void CheckKeyboardControls()
    {
        float horizontal = Input.GetAxis("Horizontal");
        float vertical = Input.GetAxis("Vertical");
        if(horizontal != 0 || vertical != 0)
        {
            // Movement is scaled by keyboardSpeed, but the run threshold uses the raw vertical
            // axis, so holding forward fully (1.0) runs.
            Move(new Vector2(horizontal * keyboardSpeed.x, vertical * keyboardSpeed.y), vertical);
            isUsingControls = true;
            isUsingKeyboard = true;
        }
        else if(isUsingKeyboard)
        {
            player.Move(Vector2.zero, Constants.PlayerState.kPlayerIdle);
            isUsingControls = false;
            isUsingKeyboard = false;
        }
    }

    // Get/Set
    public bool CanInteract
    {
        get
        {
            // True only in Started; Paused, Ended and NotStarted block input.
            return state == Constants.GameState.kGameStateStarted ? true : false;
        }
    }

    public bool HasGameStarted
    {
        get
        {
            // True for every state except NotStarted, including Paused and Ended.
            return state == Constants.GameState.kGameStateNotStarted ? false : true;
        }
    }
}

/*
 * Button callbacks that forward each click to the assigned Menu. They fix any arguments, such as
 * the enemy type for each battle button or the adventure level taken from the clicked button's
 * name.
 */
using UnityEngine;

public class MenuClickHandler : MonoBehaviour {

    public Menu menu;

	// Use this for initialization
	void Start () {
	
	}

    public void WildPlayClicked()
    {
        menu.StartWildPlay();
    }

    public void AdventuresClicked()
    {
        menu.ShowAdventuresMenu();
    }

    public void UpgradesClicked()
    {
        menu.ShowUpgradesMenu(false);
    }

    public void KillsClicked()
    {
        menu.ShowKillsMenu();
    }

    public void BattlesClicked() {
        menu.ShowBattlesMenu();
    }

    public void BattlesBackClicked() {
        menu.HideBattlesMenu();
    }

    public void KillsBackClicked()
    {
        menu.HideKillsMenu();
    }

    public void AdventuresBackClicked()
    {
        menu.HideAdventuresMenu();
    }

    public void UpgradesBackClicked()
    {
        menu.HideUpgradesMenu();
    }

    public void StrengthUpgradeClicked()
    {
        menu.UpgradeStength();
    }

    public void SpeedUpgradeClicked()
    {
        menu.UpgradeSpeed();
    }

    public void StaminaUpgradeClicked()
    {
        menu.UpgradeStamina();
    }

    /// <summary>
    /// Reads the level from the end of UIButton.current's name. A 14-character name uses its last
    /// two characters, so a name ending in 12 gives 12; any other length uses only the last
    /// character. A failed parse leaves level 0, which is still passed to LoadAdventure.
    /// </summary>
    public void LevelButtonClicked()
    {
        string levelString = UIButton.current.name;
        int level = 0;
        string buttonnumber = string.Empty;
        if (levelString.Length == 14)
        {
            buttonnumber = levelString.Substring(levelString.Length - 2, 2);
        }
        else
        {
            buttonnumber = levelString.Substring(levelString.Length - 1, 1);
        }
        int.TryParse(buttonnumber, out level);
        menu.LoadAdventure(level);
    }

    /// <summary>
    /// Battle buttons 1 to 6 map to warthog, hyena, rhino, elephant, cheetah and lion.
    /// </summary>
    public void Battle1Clicked() {
        menu.StartBattle(Constants.EnemyType.kEnemyWarthog);
    }

    public void Battle2Clicked()
    {
        menu.StartBattle(Constants.EnemyType.kEnemyHyena);
    }

    public void Battle3Clicked()
    {
        menu.StartBattle(Constants.EnemyType.kEnemyRhino);
    }

    public void Battle4Clicked()
    {
        menu.StartBattle(Constants.EnemyType.kEnemyElephant);
    }

    public void Battle5Clicked()
    {
        menu.StartBattle(Constants.EnemyType.kEnemyCheetah);
    }

    public void Battle6Clicked()
    {
        menu.StartBattle(Constants.EnemyType.kEnemyLion);
    }

    public void UpgradesPopupClicked()
    {
        menu.HideUpgradesPopup();
    }

    /// <summary>
    /// Forwards to the Menu, not directly to AdManager.
    /// </summary>
    public void ShowRewardedVideo()
    {
        menu.ShowRewardedVideo();
    }
}

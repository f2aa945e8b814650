/*
 * Checks the main menu from a new install. It covers the starting values, labels built from saved
 * state, panels sliding in and out, upgrades and their prices, rewarded videos, and the buttons
 * that load the game in normal, adventure or battle mode. State is mostly set through Controller;
 * the menu is then reloaded or clicked, and its labels, panel positions and Controller values are
 * compared. X reads a panel's local x, which is 0 when the panel is in place and ±1200 when it has
 * slid out. The last test watches the menu's chase and the camera behind the hunter.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class MenuTests
{
    static float X(string panel) { return Object(panel).transform.localPosition.x; }

    [Fact]
    public void FirstRunSetsTheStartingValues()
    {
        NewInstall();
        // A new install starts at strength 20, speed 30 and stamina 400, with every upgrade price
        // and the first reward at 100.
        Assert.Equal(new[] { 20, 30, 400 }, new[] { Controller.GetStrength(), Controller.GetSpeed(), Controller.GetStamina() });
        Menu menu = Find<Menu>();
        Assert.Equal(new[] { "0", "0", "0", "100", "100", "100", "100" }, new[] { Text("TotalKills"), Text("Meat"), Text("TotalMeat"), Text("Reward"),
            menu.strengthUpgradePriceLabel.text, menu.speedUpgradePriceLabel.text, menu.staminaUpgradePriceLabel.text });
    }

    [Fact]
    public void MainMenuShowsTheSavedState()
    {
        NewInstall();
        // Kills total 3 + 1 = 4. Meat is 500 - 200 = 300, while TotalMeat stays at 500, so
        // spending does not lower it. Index 2 shows under gazelles and 9 under lions.
        Controller.UpdateKills(2, 3);
        Controller.UpdateKills(9, 1);
        Controller.UpdateCurrency(500);
        Controller.UpdateCurrency(-200);
        Controller.SetAventureStars(1, 3);
        Controller.UnlockAdventure(2);
        Controller.UpdateStrength();
        Load("MenuScene");
        Assert.Equal(new[] { "4", "300", "500" }, new[] { "TotalKills", "Meat", "TotalMeat" }.Select(Text));
        Assert.Equal("3", Text("GazelleKills"));
        Assert.Equal("1", Text("LionKills"));
        Menu menu = Find<Menu>();
        LevelButton first = menu.levelButtons.FindChild("LevelButton_1").GetComponent<LevelButton>();
        LevelButton second = menu.levelButtons.FindChild("LevelButton_2").GetComponent<LevelButton>();
        // Earned stars show as Star. Adventure 2 is unlocked but has no stars, so it shows
        // backgrounds and no lock, while adventure 3 stays locked.
        Assert.Equal(new[] { "Star", "Star", "Star" }, first.starSprites.Select(s => s.spriteName));
        Assert.Equal(new[] { "Star_Background", "Star_Background", "Star_Background" }, second.starSprites.Select(s => s.spriteName));
        Assert.False(second.lockSprite.gameObject.activeSelf);
        Assert.True(menu.levelButtons.FindChild("LevelButton_3").GetComponent<LevelButton>().lockSprite.gameObject.activeSelf);
        // One strength upgrade lights 2 of the 10 bars and shows the next price, 200.
        Assert.Equal(2, Enumerable.Range(1, 10).Count(i => menu.strengthBarGroup.FindChild("Bar_" + i).gameObject.activeSelf));
        Assert.Equal("200", menu.strengthUpgradePriceLabel.text);
    }

    [Fact]
    public void PanelsSlideInAndBackButNotUnderThePopup()
    {
        NewInstall();
        // Kills and Upgrades push the main menu to 1200, and Adventures and Battles to -1200. Each
        // panel is still moving at 0.25 s and in place by 0.55 s; after Back it ends at -side.
        foreach (var (show, back, panel, side) in new[] { ("Kills", "KillsBack", "KillsMenu", 1200f), ("Upgrades", "UpgradesBack", "UpgradesMenu", 1200f),
            ("Adventures", "AdventuresBack", "AdventuresMenu", -1200f), ("Battles", "BattlesBack", "BattlesMenu", -1200f) })
        {
            Click(show);
            Wait(0.25f);
            Assert.InRange(X(panel), -1199f, 1199f);
            Wait(0.3f);
            Assert.Equal((0f, side), (X(panel), X("MainMenu")));
            Click(back);
            Wait(0.6f);
            Assert.Equal((-side, 0f), (X(panel), X("MainMenu")));
        }
        // With no meat the upgrade opens the popup, and while the popup is up, Kills leaves the
        // main menu at 0.
        Click("StrengthUpgrade");
        Click("Kills");
        Wait(0.6f);
        Assert.Equal(0f, X("MainMenu"));
    }

    [Fact]
    public void UpgradesSpendMeatAndDoubleThePrice()
    {
        NewInstall();
        Controller.UpdateCurrency(150);
        string log = Log(() => Click("StrengthUpgrade"));
        Assert.Contains("sound: Upgrade", log);
        // Worked through: 150 - 100 leaves 50 meat, strength goes from 20 to 26, points go from 1
        // to 2, and the price doubles to 200, on the labels too.
        Assert.Equal((50, 26, 2, 200), (Controller.GetCurrency(), Controller.GetStrength(), Controller.GetStrengthPoints(), Controller.GetStrengthUpgradePrice()));
        Assert.Equal(new[] { "50", "200" }, new[] { Text("Meat"), Find<Menu>().strengthUpgradePriceLabel.text });

        // 50 meat is short of the 100 speed price, so speed stays 30 and the popup shows the
        // message; clicking UpgradesPopup closes it.
        Click("SpeedUpgrade");
        Assert.Equal(30, Controller.GetSpeed());
        Assert.Equal("Not enough meat\nunits to upgrade.\n\nWatch video to earn\nfree meat units.", Text("Message"));
        Click("UpgradesPopup");
        Assert.Null(Object("Popup"));

        Controller.UpdateCurrency(1000000);
        // Nine stamina upgrades reach the 10-point cap and stamina 400 + 9 × 100 = 1300, and they
        // remove that upgrade's button while the others stay.
        for (int i = 0; i < 9; i++) Click("StaminaUpgrade");
        Assert.Equal((1300, 10), (Controller.GetStamina(), Controller.GetStaminaPoints()));
        Assert.Null(Object("StaminaUpgrade"));
        Assert.NotNull(Object("SpeedUpgrade"));
    }

    [Fact]
    public void RewardedVideoGrantsMeatUpTheLadder()
    {
        NewInstall();
        // Rewards climb 100, 200, 400, 600, 800, 1000 and then stay at 1000, 4100 in all; the
        // Reward label shows the next one.
        for (int i = 0; i < 7; i++) Click("ShowRewardedVideo");
        Assert.Equal(100 + 200 + 400 + 600 + 800 + 1000 + 1000, Controller.GetCurrency());
        Assert.Equal("1000", Text("Reward"));
    }

    [Fact]
    public void OnAndroidTheRewardedVideoComesThroughTheAdService()
    {
        // On Android the first click finds no video and shows the message. The ad service's fetch
        // only makes a video available on a later frame, so after the wait the second click shows
        // the incentivized ad, pays 100 and raises the next reward to 200.
        NewInstall(RuntimePlatform.Android);
        Click("ShowRewardedVideo");
        Assert.Equal("Video not\navailable.\n\nTry again\nLater.", Text("Message"));
        Click("UpgradesPopup");
        Wait(0.1f);
        string log = Log(() => { Click("ShowRewardedVideo"); Wait(0.1f); });
        Assert.Contains("ad shown: incentivized default", log);
        Assert.Equal((100, "100"), (Controller.GetCurrency(), Text("Meat")));
        Assert.Equal(200, Controller.GetRewardVideoValue());
    }

    [Fact]
    public void WildPlayLoadsTheGameInNormalMode()
    {
        NewInstall();
        // At 0.3 s the loading panel is sliding in and the menu scene is still loaded; by 0.6 s
        // the game scene is loaded in normal mode.
        Click("WildPlay");
        Wait(0.3f);
        Assert.Equal("MenuScene", Application.loadedLevelName);
        Assert.InRange(X("LoadingMenu"), 1f, 1199f);
        Wait(0.3f);
        Assert.Equal("GamePlayScene", Application.loadedLevelName);
        Assert.Equal(Constants.GameType.kGameTypeNormal, Controller.GetGameType());
    }

    [Fact]
    public void LevelButtonsStartTheirAdventureWhenUnlocked()
    {
        NewInstall();
        // A locked level only logs a message and the menu stays. Once unlocked, the level starts
        // adventure 12, and LevelButton_1 later sets the number back to 1.
        Assert.Contains("still locked 12", Log(() => Click("LevelButton_12")));
        Wait(0.6f);
        Assert.Equal("MenuScene", Application.loadedLevelName);
        Controller.UnlockAdventure(12);
        Start("LevelButton_12");
        Assert.Equal((Constants.GameType.kGameTypeAdventures, 12), (Controller.GetGameType(), Controller.adventureNumber));
        Load("MenuScene");
        Start("LevelButton_1");
        Assert.Equal(1, Controller.adventureNumber);
    }

    [Fact]
    public void BattleButtonsChooseTheirAnimal()
    {
        NewInstall();
        var animals = new[] { Constants.EnemyType.kEnemyWarthog, Constants.EnemyType.kEnemyHyena, Constants.EnemyType.kEnemyRhino,
            Constants.EnemyType.kEnemyElephant, Constants.EnemyType.kEnemyCheetah, Constants.EnemyType.kEnemyLion };
        // Battle1 to Battle6 choose warthog, hyena, rhino, elephant, cheetah and lion in turn; the
        // game scene then loads in battle mode.
        for (int i = 0; i < 6; i++)
        {
            Click("Battle" + (i + 1));
            Assert.Equal(animals[i], Controller.GetBattleType());
        }
        Wait(0.6f);
        Assert.Equal((Constants.GameType.kGameTypeBattles, "GamePlayScene"), (Controller.GetGameType(), Application.loadedLevelName));
    }

    [Fact]
    public void TheMenuHyenaChasesItsPreyAndTheCameraFollows()
    {
        NewInstall();
        Transform hunter = Object("MenuPlayer").transform, prey = Object("MenuEnemy").transform;
        Vector3 preyStart = prey.position;
        // At 1.2 s the intro camera move has finished and SmoothFollow is on; the hunter has moved
        // but the prey has not yet.
        Wait(1.2f);
        CameraMove cam = Find<CameraMove>();
        Assert.True(cam.IsAnimDone && cam.GetComponent<SmoothFollow>().enabled);
        Assert.NotEqual(new Vector3(30f, 0f, -10f), hunter.position);
        Assert.Equal(preyStart, prey.position);
        // By 4.2 s the prey is running, and the camera sits more than 5 behind and 2 above the
        // hunter, measured in the hunter's own space.
        Wait(3f);
        Assert.NotEqual(preyStart, prey.position);
        Assert.Equal("Run", prey.GetComponent<Animation>().playing);
        Vector3 behind = hunter.InverseTransformPoint(cam.transform.position);
        Assert.True(behind.z < -5f && behind.y > 2f);
    }
}

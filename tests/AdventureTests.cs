/*
 * Checks adventure mode and the progress Controller saves. The scene tests begin with NewInstall
 * and go through the menu by named buttons, game time and kills, then compare on-screen texts with
 * what Controller reports. Adventure(n) is their shared way in: it unlocks n first, so any
 * adventure can be started without winning the ones before it. Two tests read Controller alone:
 * one checks the adventure table, chosen through Controller.adventureNumber, and one checks the
 * upgrade prices.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class AdventureTests
{
    static void Adventure(int number)
    {
        Controller.UnlockAdventure(number);
        Start("LevelButton_" + number);
        Click("AdventuresPlay");
        Intro();
    }

    [Fact]
    public void KillingTheTargetsCompletesTheAdventureAndPlayGoesOn()
    {
        NewInstall();
        Adventure(1);
        // Two gazelle kills finish adventure 1; the log of that span is kept so the win sound can
        // be found in it.
        string log = Log(() => { Kill(Await("Gazelle")); Kill(Await("Gazelle")); });
        Assert.Equal(new[] { "Adventure Complete", "Well Done Hyena" }, new[] { "Title", "Description" }.Select(Text));
        Assert.Equal(new[] { "Star", "Star", "Star" }, new[] { "Star1", "Star2", "Star3" }.Select(s => Object(s).GetComponent<UISprite>().spriteName));
        Assert.Contains("sound: Win", log);
        // The win is paid in meat, 260, both in Controller and on the Meat label.
        Assert.Equal((260, "260"), (Controller.GetCurrency(), Text("Meat")));
        Assert.True(Controller.IsAdventureUnlocked(2));
        Assert.Equal(3, Controller.GetLevelStars(1));
        // The same play button now opens adventure 2, which the win unlocked.
        Click("AdventuresPlay");
        Wait(0.1f);
        Assert.Equal(new[] { "Adventure 2", "Zebra Hunt" }, new[] { "Title", "Heading" }.Select(Text));
    }

    [Fact]
    public void TouchingTheMateCompletesFindYourMate()
    {
        NewInstall();
        Adventure(4);
        Enemy mate = Await("Hyena");
        Assert.Equal(Constants.ExtraType.kExtraHyena, mate.extra);
        // After two seconds the adventure panel has gone; standing 1.5 in front of the mate then
        // completes the adventure with no kill.
        Wait(2f);
        Assert.Null(Object("AdventuresPanel"));
        InFront(mate, 1.5f);
        Wait(0.1f);
        Assert.Equal("Adventure Complete", Text("Title"));
    }

    [Fact]
    public void OnlyTheAdventuresOwnExtraCountsUnlessAnyOfTheKindDoes()
    {
        NewInstall();
        // Nine strength upgrades take strength points from 1 to the cap of 10 before the hunt.
        for (int i = 0; i < 9; i++) Controller.UpdateStrength();
        Adventure(5);
        // In adventure 5 a plain warthog leaves the adventure running and only the baby-warthog
        // extra ends it, while in adventure 8 any elephant does.
        Kill(Enemies().First(e => e.type == Constants.EnemyType.kEnemyWarthog && e.extra == Constants.ExtraType.kExtraNone));
        Assert.Null(Object("AdventuresPanel"));
        Kill(Enemies().First(e => e.extra == Constants.ExtraType.kExtraBabyWarthog));
        Assert.Equal("Adventure Complete", Text("Title"));

        Load("MenuScene");
        Adventure(8);
        Kill(Enemies().First(e => e.type == Constants.EnemyType.kEnemyElephant));
        Assert.Equal("Adventure Complete", Text("Title"));
    }

    [Fact]
    public void AdventureDataHoldsTwelveHunts()
    {
        for (int n = 1; n <= 12; n++)
        {
            Controller.adventureNumber = n;
            Constants.AdventuresData data = Controller.GetAdventuresData();
            Assert.NotEmpty(data.Heading());
            // Kill counts and target types are parallel arrays, one count for each target type.
            Assert.Equal(data.KillCount().Length, data.TargetType().Length);
        }
        Controller.adventureNumber = 3;
        Constants.AdventuresData both = Controller.GetAdventuresData();
        Assert.Equal(new[] { Constants.EnemyType.kEnemyZebra, Constants.EnemyType.kEnemyGazelle }, both.TargetType());
        Assert.Equal(new[] { 2, 2 }, both.KillCount());
        Controller.adventureNumber = 12;
        Assert.Equal((Constants.ExtraType.kExtraSpecialHyena, 2), (Controller.GetAdventuresData().Extra(), Controller.GetAdventuresData().ExtraCount()));
        // Number 0 lies outside the twelve adventures and gives an empty heading.
        Controller.adventureNumber = 0;
        Assert.Empty(Controller.GetAdventuresData().Heading());
    }

    [Fact]
    public void UnlockingKeepsStarsAndTheFirstIsAlwaysOpen()
    {
        NewInstall();
        Assert.True(Controller.IsAdventureUnlocked(1));
        Assert.False(Controller.IsAdventureUnlocked(2));
        // Stars set before unlocking survive UnlockAdventure, and a newly unlocked adventure
        // without stars reports -1.
        Controller.SetAventureStars(2, 3);
        Controller.UnlockAdventure(2);
        Controller.UnlockAdventure(3);
        Assert.Equal((3, -1), (Controller.GetLevelStars(2), Controller.GetLevelStars(3)));
        Assert.True(Controller.IsAdventureUnlocked(3));
    }
}

public class ControllerTests
{
    [Fact]
    public void UpgradePricesDoubleAndPointsStopAtTen()
    {
        NewInstall();
        for (int i = 1; i <= 11; i++)
        {
            Controller.UpdateSpeed();
            // Each speed upgrade doubles the price from 100 while points stop at 10: i = 1 gives
            // (2, 200), i = 9 gives (10, 51200), and i = 11 still gives 10 points but a price of
            // 204800.
            Assert.Equal((System.Math.Min(10, i + 1), 100 << i), (Controller.GetSpeedPoints(), Controller.GetSpeedUpgradePrice()));
        }
        Assert.Equal(52, Controller.GetSpeed());
    }
}

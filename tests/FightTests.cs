/*
 * Checks combat in the game scene. It covers bites on a zebra and what the kill pays, prey that
 * idles, flees and calms down, a hyena that chases and bites in a battle, and death off the
 * terrain. It also covers dead animals going back to the pool, the player's death in each game
 * type, the game-over offers and a battle win. Each test starts from NewInstall and enters a scene
 * through menu buttons. It then places the player, clicks Attack or waits game time before reading
 * the animals, Controller and labels.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class FightTests
{
    [Fact]
    public void BitesTakeHealthTurnTheBarRedKillAndPay()
    {
        NewInstall();
        Start("WildPlay");
        Intro();
        Enemy zebra = Await("Zebra");
        EnergyBarToolkit.FilledRenderer3D fill = zebra.energyBar.GetComponent<EnergyBarToolkit.FilledRenderer3D>();
        var seen = new System.Collections.Generic.List<(int, Color)>();
        // Each bite is made from in front of the zebra, with 0.9 s between bites.
        for (int i = 0; i < 4; i++)
        {
            InFront(zebra);
            Assert.Contains("sound: Bite", Log(() => Click("Attack")));
            seen.Add((zebra.energyBar.valueCurrent, fill.textureBarColor));
            Wait(0.9f);
        }
        // Each bite takes 20: the bar stays green at 60 and 40, is red from 20 down, and the
        // fourth bite kills.
        Assert.Equal(new[] { (60, Color.green), (40, Color.green), (20, Color.red), (0, Color.red) }, seen);
        Assert.False(zebra.energyBar.gameObject.activeSelf);
        Assert.Equal(("Untagged", "Death"), (zebra.tag, zebra.animation.playing));
        // A zebra pays 50 meat and counts under kill index 3 as well as in the total.
        Assert.Equal((50, "50", 1, 1), (Controller.GetCurrency(), Text("Meat"), Controller.GetKills(3), Controller.GetTotalKills()));
        // Damage after death pays nothing and adds no kill.
        zebra.ApplyDamage(20);
        Assert.Equal((50, 1), (Controller.GetCurrency(), Controller.GetTotalKills()));
    }

    [Fact]
    public void PreyIdleThenFleeAndCalmDownFarBehind()
    {
        NewInstall();
        Start("WildPlay");
        Intro();
        Enemy gazelle = Await("Gazelle");
        // Samples the animation once a second for four seconds; both Idle and Graze must appear.
        string[] idle = Enumerable.Range(0, 4).Select(i => { Wait(1f); return gazelle.animation.playing; }).ToArray();
        Assert.Contains("Idle", idle);
        Assert.Contains("Graze", idle);
        // Standing 10 in front makes the gazelle run; after one second it is more than 20 away.
        InFront(gazelle, 10f);
        Wait(1f);
        Assert.Equal("Run", gazelle.animation.playing);
        Vector3 player = GameController.SharedController().player.transform.position;
        Assert.True(Vector3.Distance(player, gazelle.transform.position) > 20f);
        // After 15 s it can be provoked again, is idling or grazing, and moves less than 1 over
        // the next two seconds.
        Wait(15f);
        Assert.True(gazelle.CanProvoke());
        Assert.Contains(gazelle.animation.playing, new[] { "Idle", "Graze" });
        Vector3 resting = gazelle.transform.position;
        Wait(2f);
        Assert.True(Vector3.Distance(resting, gazelle.transform.position) < 1f);
    }

    [Fact]
    public void HuntersChaseAndBite()
    {
        NewInstall();
        GameController game = Start("Battle2", "Battles");
        Intro();
        Enemy hyena = Enemies()[0];
        float before = Stamina();
        bool hurt = false;
        string log = Log(() =>
        {
            InFront(hyena, 12f);
            // Frames run one at a time so that a short taking-damage state is seen on whichever of
            // the 90 frames it occurs.
            for (int i = 0; i < 90; i++)
            {
                Engine.Frame();
                hurt |= game.player.State == Constants.PlayerState.kPlayerTakingDamage;
            }
        });
        Assert.Contains("sound: HyenaAttack", log);
        Assert.True(hurt);
        Assert.True(before - Stamina() > 3f / 400f);
        Assert.True(Vector3.Distance(hyena.transform.position, game.player.transform.position) < 10f);
    }

    [Fact]
    public void AnimalsOffTheTerrainDieUnpaid()
    {
        NewInstall();
        Start("WildPlay");
        Intro();
        Enemy enemy = Enemies().First();
        // x = 490 puts the animal off the terrain; within 5.1 s it dies with no meat paid.
        enemy.transform.position = new Vector3(490f, 0f, 0f);
        Wait(5.1f);
        Assert.False(enemy.energyBar.gameObject.activeSelf);
        Assert.Equal(0, Controller.GetCurrency());
    }

    [Fact]
    public void DeadAnimalsGoBackToThePoolOnceOutOfView()
    {
        NewInstall();
        Start("WildPlay");
        Intro();
        Enemy rabbit = Await("Rabbit");
        Kill(rabbit);
        // A dead rabbit leaves at once and is free for reuse.
        Assert.False(rabbit.gameObject.activeSelf);
        Assert.True(rabbit.IsFree());

        Enemy zebra = Await("Zebra");
        Kill(zebra);
        Wait(1f);
        // A dead zebra stays active at first; after a second of pushing the joystick forward it is
        // inactive and back in the pool.
        Assert.True(zebra.gameObject.activeSelf);
        Find<EasyJoystick>().Hold(new Vector2(0f, 1f));
        Wait(1f);
        Assert.False(zebra.gameObject.activeSelf);
        Assert.True(zebra.IsFree());
    }

    [Theory]
    [InlineData("WildPlay", "GameOverLabel", "Game Over", "")]
    [InlineData("Battle1", "GameOverLabel", "You Lost, Try Again", "sound: Lose")]
    [InlineData("LevelButton_1", "Title", "Adventure Failed", "sound: Lose")]
    public void WhenStaminaRunsOutThePlayerDies(string button, string label, string text, string sound)
    {
        NewInstall();
        GameController game = Start(button);
        // Adventures need their play button pressed; for the other game types no such object
        // exists.
        if (Object("AdventuresPlay") != null) Click("AdventuresPlay");
        Intro();
        // 10000 damage ends the player's stamina at once in all three game types.
        string log = Log(() => { game.ApplyPlayerDamage(10000); Wait(0.1f); });
        Assert.Equal((Constants.PlayerState.kPlayerDead, "Death"), (game.player.State, game.player.model.animation.playing));
        Assert.Equal(text, Text(label));
        // An empty expected sound matches any log, so for WildPlay no sound is asserted.
        Assert.Contains(sound, log);
        Assert.False(game.CanInteract);
    }

    [Fact]
    public void GameOverOffersUpgradesAndTipsOnTheFirstGames()
    {
        NewInstall();
        GameController game = Start("WildPlay");
        game.ApplyPlayerDamage(10000);
        Wait(0.1f);
        Assert.NotNull(Object("ExtraItems"));
        // On early games the game-over panel offers ExtraItems and sits at y 140, and Upgrades
        // opens the upgrades panel at x 0.
        Assert.Equal(140f, game.gameOverSpriteTransform.localPosition.y);
        Click("Upgrades");
        Wait(0.1f);
        Assert.Equal(0f, Find<Menu>().upgradesMenuTransform.localPosition.x);

        // After all three upgrades are maxed, the offers are gone: there are no ExtraItems or
        // Upgrades, and the panel sits at y 60.
        Controller.UpdateCurrency(1000000);
        foreach (string upgrade in new[] { "StrengthUpgrade", "SpeedUpgrade", "StaminaUpgrade" })
            for (int i = 0; i < 9; i++) Click(upgrade);
        game = Start("WildPlay", "UpgradesBack");
        game.ApplyPlayerDamage(10000);
        Wait(0.1f);
        Assert.Null(Object("ExtraItems"));
        Assert.Null(Object("Upgrades"));
        Assert.Equal(60f, game.gameOverSpriteTransform.localPosition.y);
    }

    [Fact]
    public void BattleIsWonWhenAllThreeAreKilled()
    {
        NewInstall();
        Start("Battle1");
        Intro();
        // Killing Battle1's three warthogs wins the battle, and they count under kill index 4.
        string log = Log(() => { foreach (Enemy warthog in Enemies()) Kill(warthog); });
        Assert.Equal("You Won!", Text("GameOverLabel"));
        Assert.Contains("sound: Win", log);
        Assert.Equal(3, Controller.GetKills(4));
    }
}

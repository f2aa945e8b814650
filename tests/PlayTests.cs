/*
 * Scenario tests of gameplay: each starts from a fresh install, enters GamePlayScene through a
 * menu button and checks the starting state, the start panels, enemy spawning, adventure extras
 * and player movement. They rely on Play's helpers and on the frame clock they advance.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;
using static Play;

public class PlayTests
{
    [Fact]
    public void WildGameStartsWithFullStaminaAndNoMeat()
    {
        NewInstall();
        GameController game = Start("WildPlay");
        // A range instead of exact equality allows for float rounding on a full slider.
        Assert.InRange(Stamina(), 0.999f, 1f);
        Assert.Equal("0", Text("Meat"));
        Assert.True(game.CanInteract);
        Assert.Null(Object("AdventuresPanel"));
    }

    [Fact]
    public void BattleStartsWithItsSound()
    {
        NewInstall();
        // Start runs inside Log, so the sound printed as the battle begins is captured.
        Assert.Contains("sound: BattleStart", Log(() => Start("Battle2")));
    }

    [Fact]
    public void AdventureWaitsOnItsStartPanel()
    {
        NewInstall();
        GameController game = Start("LevelButton_1");
        // Select(Text) maps each label name to its text, so the three strings are compared in
        // order.
        Assert.Equal(new[] { "Adventure 1", "The Hunt Begins", "Kill 2 Gazelle" }, new[] { "Title", "Heading", "Description" }.Select(Text));
        Assert.Null(Object("Star1"));
        Assert.Null(Object("Home"));
        // A full second on the start panel must not start the game; only the AdventuresPlay click
        // does.
        Wait(1f);
        Assert.False(game.HasGameStarted);
        Click("AdventuresPlay");
        Assert.True(game.CanInteract);
        Assert.Null(Object("AdventuresPanel"));
    }

    [Fact]
    public void OnAndroidTheMessagePanelShowsFirst()
    {
        NewInstall(RuntimePlatform.Android);
        GameController game = Start("WildPlay");
        Assert.NotNull(Object("MessagePanel"));
        // At 4.3 s the game has not started and at 4.6 s the panel is gone, so the panel closes
        // between those two times.
        Wait(4.3f);
        Assert.False(game.HasGameStarted);
        Wait(0.3f);
        Assert.Null(Object("MessagePanel"));
        Assert.True(game.CanInteract);
    }

    [Fact]
    public async Task WildEnemiesComeAfterTheCameraIntroFromAPoolOf44()
    {
        NewInstall();
        Start("WildPlay");
        KTCamera cam = Find<KTCamera>();
        // Two seconds into the camera intro, no enemies have appeared yet.
        Wait(2f);
        Assert.Empty(Enemies());
        Intro();
        // After the intro, the camera has finished its starting rotation and sits at its target
        // position.
        Assert.False(cam.startingRotation);
        Assert.Equal(cam.targetPos, cam.transform.localPosition);
        Assert.InRange(Enemies().Length, 3, 5);
        Transform pool = GameController.SharedController().enemyGenerator.enemyPool;
        // Counts the pool's enemies by type; indexing counts[t] throws for a type that is absent,
        // which fails the test.
        var counts = Enumerable.Range(0, pool.childCount).Select(i => pool.GetChild(i).GetComponent<Enemy>().type).GroupBy(t => t).ToDictionary(g => g.Key, g => g.Count());
        // The expected counts add up to 4+8+8+4+1+4+4+10+1 = 44 pooled animals.
        Assert.Equal(new[] { 4, 8, 8, 4, 1, 4, 4, 10, 1 }, new[] { Constants.EnemyType.kEnemyWarthog, Constants.EnemyType.kEnemyGazelle, Constants.EnemyType.kEnemyZebra,
            Constants.EnemyType.kEnemyHyena, Constants.EnemyType.kEnemyLion, Constants.EnemyType.kEnemyElephant, Constants.EnemyType.kEnemyRhino,
            Constants.EnemyType.kEnemyRabbit, Constants.EnemyType.kEnemyCheetah }.Select(t => counts[t]));
        int first = Enemies().Length;
        // A further group must arrive within about ten seconds of the first.
        Wait(10.1f);
        Assert.True(Enemies().Length > first);
        // Once the pool is used up, a new group places what it can and play goes on, at the shorter frames of 60 fps (half-speed time) too.
        Time.timeScale = 0.5f;
        // The simulated 200 s run on a worker task and are raced against 60 real seconds; if Wait
        // never returns, WhenAny yields the delay task and the assertion fails.
        Task placing = Task.Run(() => Wait(200f));
        Assert.True(await Task.WhenAny(placing, Task.Delay(TimeSpan.FromSeconds(60))) == placing, "placing a group hangs once the pool is used up");
    }

    [Fact]
    public void BattleBringsThreeOfTheChosenAnimal()
    {
        NewInstall();
        // Battles is clicked first so that Battle3 is reachable.
        Start("Battle3", "Battles");
        Intro();
        Assert.Equal(new[] { "Rhino", "Rhino", "Rhino" }, Enemies().Select(e => e.tag));
        Wait(10.1f);
        // Ten seconds later the count is still three, so a battle adds no further groups.
        Assert.Equal(3, Enemies().Length);
    }

    [Theory]
    [InlineData(4, Constants.EnemyType.kEnemyHyena, Constants.ExtraType.kExtraHyena, 4)]
    [InlineData(5, Constants.EnemyType.kEnemyWarthog, Constants.ExtraType.kExtraBabyWarthog, 1)]
    [InlineData(6, Constants.EnemyType.kEnemyElephant, Constants.ExtraType.kExtraBabyElephant, 1)]
    [InlineData(8, Constants.EnemyType.kEnemyElephant, Constants.ExtraType.kExtraNone, 8)]
    [InlineData(9, Constants.EnemyType.kEnemyRhino, Constants.ExtraType.kExtraNone, 7)]
    [InlineData(11, Constants.EnemyType.kEnemyHyena, Constants.ExtraType.kExtraSpecialHyena, 5)]
    [InlineData(12, Constants.EnemyType.kEnemyHyena, Constants.ExtraType.kExtraSpecialHyena, 6)]
    public void AdventuresAddTheirExtras(int adventure, Constants.EnemyType type, Constants.ExtraType extra, int count)
    {
        NewInstall();
        Controller.UnlockAdventure(adventure);
        Start("LevelButton_" + adventure);
        Intro();
        Transform pool = GameController.SharedController().enemyGenerator.enemyPool;
        Assert.Equal(count, Enumerable.Range(0, pool.childCount).Select(i => pool.GetChild(i).GetComponent<Enemy>()).Count(e => e.type == type && e.extra == extra));
    }

    [Fact]
    public void JoystickAndKeyboardMoveThePlayer()
    {
        NewInstall();
        GameController game = Start("WildPlay");
        Intro();
        KTPlayer player = game.player;
        EasyJoystick joystick = Find<EasyJoystick>();
        // Full forward on the joystick makes the player run; 0.3 forward below makes it walk.
        joystick.Hold(new Vector2(0f, 1f));
        Wait(1f);
        Assert.Equal((Constants.PlayerState.kPlayerRunning, "Run"), (player.State, player.model.animation.playing));
        Assert.InRange(player.transform.position.z, 15f, 25f);
        joystick.Hold(new Vector2(0f, 0.3f));
        Wait(0.5f);
        Assert.Equal(Constants.PlayerState.kPlayerWalking, player.State);
        joystick.Hold(new Vector2(-1f, 0f));
        Wait(1f);
        // eulerAngles.y is kept in 0..360, so a turn to the left shows as values just below 360.
        Assert.InRange(player.transform.eulerAngles.y, 310f, 320f);
        joystick.Release();
        Wait(1f);
        // Position is sampled after a second of rest and compared a second later, which proves
        // there is no drift once idle.
        Vector3 stopped = player.transform.position;
        Wait(1f);
        Assert.Equal((Constants.PlayerState.kPlayerIdle, stopped), (player.State, player.transform.position));

        // The same moves are repeated through the keyboard axes, and UsingControls follows whether
        // any axis is held.
        Input.SetAxis("Vertical", 1f);
        Wait(1f);
        Assert.Equal(Constants.PlayerState.kPlayerRunning, player.State);
        Assert.True(game.UsingControls);
        Assert.InRange(Vector3.Distance(stopped, player.transform.position), 15f, 25f);
        float heading = player.transform.eulerAngles.y;
        Input.SetAxis("Vertical", 0.3f);
        Input.SetAxis("Horizontal", -1f);
        Wait(1f);
        Assert.Equal(Constants.PlayerState.kPlayerWalking, player.State);
        // A full left axis for one second turns the player 40 to 50 degrees from its previous
        // heading.
        Assert.InRange(player.transform.eulerAngles.y, heading - 50f, heading - 40f);
        Input.SetAxis("Vertical", 0f);
        Input.SetAxis("Horizontal", 0f);
        Wait(1f);
        Assert.Equal(Constants.PlayerState.kPlayerIdle, player.State);
        Assert.False(game.UsingControls);
        // Over half a second off the ground, running north keeps the hyena's own vertical speed (none, with no gravity here).
        player.transform.position += Vector3.up * 10f;
        // Zero yaw points the player along +z, so the run below goes north.
        player.transform.eulerAngles = Vector3.zero;
        joystick.Hold(new Vector2(0f, 1f));
        Wait(1f);
        // Height must stay within half a unit of the raised 10 units.
        Assert.InRange(player.transform.position.y, 9.5f, 10.5f);
    }
}

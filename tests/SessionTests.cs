/*
 * Session tests cover pausing and resuming, restarting and going home from the pause menu, and a
 * long wild game that fills the enemy pool. Each begins from a fresh install and starts through
 * the WildPlay button.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class SessionTests
{
    [Fact]
    public void PauseStopsTimeUntilResume()
    {
        NewInstall();
        GameController game = Start("WildPlay");
        Intro();
        Click("Pause");
        Assert.Equal(0f, Time.timeScale);
        float stamina = Stamina();
        Vector3[] places = Enemies().Select(e => e.transform.position).ToArray();
        // Two seconds of paused time and an Attack click change neither the stamina, the enemy
        // positions nor the player's idle state.
        Wait(2f);
        Click("Attack");
        Assert.Equal(stamina, Stamina());
        Assert.Equal(places, Enemies().Select(e => e.transform.position));
        Assert.Equal(Constants.PlayerState.kPlayerIdle, game.player.State);
        Click("Resume");
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(Object("PausePanel"));
        Wait(1f);
        // Stamina drains again once time runs after Resume.
        Assert.True(Stamina() < stamina);
    }

    [Fact]
    public void RestartAndHomeLoadTheirScene()
    {
        NewInstall();
        GameController first = Start("WildPlay");
        Click("Pause");
        Click("Restart");
        Wait(0.1f);
        Assert.Equal(("GamePlayScene", 1f), (Application.loadedLevelName, Time.timeScale));
        // Restart builds a new controller, and SharedController returns the one in the new scene.
        Assert.NotSame(first, GameController.SharedController());
        Assert.Same(Find<GameController>(), GameController.SharedController());
        Assert.Null(Object("PausePanel"));
        Click("Pause");
        Click("Home");
        Wait(0.1f);
        Assert.Equal(("MenuScene", 1f), (Application.loadedLevelName, Time.timeScale));
    }

    [Fact]
    public void WildPlayFillsThePoolWithEveryKind()
    {
        NewInstall();
        Start("WildPlay");
        Intro();
        // After 150 s of play, all 44 pooled enemies are out, covering all nine tags.
        Wait(150f);
        Enemy[] all = Enemies();
        Assert.Equal(44, all.Length);
        Assert.Equal(9, all.Select(e => e.tag).Distinct().Count());
    }
}

/*
 * Checks scene-level behaviour: rain and live-scene rotation across repeated loads of
 * GamePlayScene, background sounds, Android interstitials after game over, hashed int prefs, and
 * MouseLook rotation. Each check reads results from scene objects, Console output or PlayerPrefs.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class SceneTests
{
    [Fact]
    public void RainComesEveryFifthGameAndTheLiveSceneAndBackgroundChange()
    {
        NewInstall();
        var rain = new bool[7];
        var live = new string[7];
        for (int game = 0; game < 7; game++)
        {
            // The scene is loaded directly, without the menu, once per simulated game.
            Load("GamePlayScene");
            rain[game] = Object("Rain1") != null || Object("Rain2") != null;
            // Single throws if none or more than one of the three objects exists, so exactly one
            // live scene must be active.
            live[game] = new[] { "Live1", "Live2", "Live3" }.Single(n => Object(n) != null);
        }
        // Rain appears only on the sixth load, index 5.
        Assert.Equal(new[] { false, false, false, false, false, true, false }, rain);
        Assert.Equal(new[] { "Live1", "Live2", "Live3", "Live1", "Live2", "Live3", "Live1" }, live);
        Assert.Contains("sound: DayLoop", Log(() => GameController.SharedController().PlayBackgroundSound(true)));
        Assert.Contains("sound: NightLoop", Log(() => GameController.SharedController().PlayBackgroundSound(false)));
        // After the night call, the main camera's audio clip has switched to NightLoop.
        Assert.Equal("NightLoop", Camera.main.audio.clip.name);
    }

    [Fact]
    public void OnAndroidEveryThirdGameOverShowsAnInterstitial()
    {
        NewInstall(RuntimePlatform.Android);
        string[] logs = Enumerable.Range(0, 3).Select(i =>
        {
            GameController game = Start("WildPlay");
            // 4.6 s is past the Android message panel, which closes between 4.3 and 4.6 s.
            Wait(4.6f);
            // Only the game-over step is logged, so each entry holds just that game's output.
            string log = Log(() => { game.ApplyPlayerDamage(10000); Wait(0.1f); });
            Click("Home");
            Wait(0.1f);
            return log;
        }).ToArray();
        Assert.DoesNotContain("ad shown", logs[0] + logs[1]);
        Assert.Contains("ad shown: interstitial default", logs[2]);
    }

    [Fact]
    public void SavedIntsAreStoredHashedAndResetClearsThem()
    {
        // No NewInstall is needed here because the test touches only prefs.
        KTPlayerPrefs.SetInt("Kills", 12);
        Assert.Equal(12, KTPlayerPrefs.GetInt("Kills"));
        // The stored key is the name's hash followed by the name, and the value is the number's
        // hash, a "$" and the number.
        Assert.Equal(12.GetHashCode() + "$12", PlayerPrefs.GetString("Kills".GetHashCode() + "Kills"));
        Assert.Equal("", PlayerPrefs.GetString("Kills"));
        // A key that was never set reads as 0.
        Assert.Equal(0, KTPlayerPrefs.GetInt("Nothing"));
        KTPlayerPrefs.Reset();
        Assert.Equal(0, KTPlayerPrefs.GetInt("Kills"));
    }

    [Fact]
    public void MouseLookTurnsWithTheMouseUntilFIsHeld()
    {
        NewInstall();
        GameObject head = new GameObject("Head");
        head.AddComponent<Rigidbody>();
        MouseLook look = head.AddComponent<MouseLook>();
        Engine.Frame();
        // The first frame turns on freezeRotation on the body.
        Assert.True(head.GetComponent<Rigidbody>().freezeRotation);
        Input.SetAxis("Mouse X", 1f);
        Input.SetAxis("Mouse Y", 1f);
        Engine.Frame();
        Engine.Frame();
        // Two frames at axis 1 give 15 degrees a frame: yaw 30, and pitch -30, shown as 330.
        Assert.Equal(new Vector3(330f, 30f, 0f), head.transform.localEulerAngles);
        Wait(1f);
        // Pitch stops at 300, that is -60; at -10 on the Y axis below it stops at +60, so pitch
        // stays within ±60.
        Assert.Equal(300f, head.transform.localEulerAngles.x, 3);
        // Holding F freezes the rotation wherever it is.
        Input.SetKey(KeyCode.F, true);
        Vector3 held = head.transform.localEulerAngles;
        Wait(0.5f);
        Assert.Equal(held, head.transform.localEulerAngles);
        Input.SetKey(KeyCode.F, false);
        look.axes = MouseLook.RotationAxes.MouseX;
        head.transform.localEulerAngles = Vector3.zero;
        Engine.Frame();
        // With only MouseX selected, one frame changes yaw alone.
        Assert.Equal(new Vector3(0f, 15f, 0f), head.transform.localEulerAngles);
        look.axes = MouseLook.RotationAxes.MouseY;
        Input.SetAxis("Mouse Y", -10f);
        Wait(1f);
        Assert.Equal(60f, head.transform.localEulerAngles.x, 3);
    }
}

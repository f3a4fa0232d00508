/*
 * Drives Rewired's player 0 with scripted axes and buttons and checks how the race reacts:
 * steering that stops while paused, the rear camera while a button is held, AI steering back to
 * the ideal line, pad rumble on the countdown's "go", and a three-button combo for the FPS
 * display. Most tests go through Race, which builds a track and forces the state from Start to
 * Race. Pad is read fresh on each use, so every test works on whatever player 0 the current
 * ReInput holds.
 */
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class InputTests : EngineTest
{
    private static Player Pad
    {
        get { return ReInput.players.GetPlayer(0); }
    }

    // A single race on its track, past the countdown.
    private static SingleRaceGameMode Race(params MenuHDContainer[] pages)
    {
        SingleRaceGameMode mode = RaceTests.BuildTrack<SingleRaceGameMode>(1, pages);
        // One frame runs before the state is forced; Start then Race moves through the countdown
        // state straight into racing, so steering input is read at once.
        Engine.RunFrames(1);
        mode.SetGameState(E_GameState.Start);
        mode.SetGameState(E_GameState.Race);
        return mode;
    }

    [Fact]
    public void AHeldSteerTurnsTheHumansKartButNotWhilePaused()
    {
        // The pause page has to be among the built pages, or pressing Pause would have no page to
        // show.
        Kart kart = Race(HudTests.SinglePage<MenuHDPause>(PAGE.PAUSE)).GetLocalHumanDriver(0).Kart;

        Pad.SetAxis("Steer", -0.5f);
        Engine.Frame();
        Assert.Equal(-0.5f, kart.Steer);

        RaceTests.Press("Pause");
        Assert.Equal(PAGE.PAUSE, MenuManager.CurrentPage);
        // While the pause page is current, a full steer of 1 is ignored and the kart keeps the
        // -0.5 it had before the pause.
        Pad.SetAxis("Steer", 1f);
        Engine.Frame();
        Assert.Equal(-0.5f, kart.Steer);
    }

    [Fact]
    public void TheRearViewButtonShowsTheRearCameraWhileHeld()
    {
        Driver driver = Race().GetLocalHumanDriver(0);
        CameraBase camera = driver.Kart.AttachedCamera.GetComponent<CameraBase>();
        // Passing true also searches inactive children, which the rear camera is until LookBack is
        // held.
        Cinemachine.CinemachineVirtualCamera rear = driver.GetComponentInChildren<Cinemachine.CinemachineVirtualCamera>(true);

        Pad.SetAxis("LookBack", 1f);
        Engine.Frame();
        Assert.Equal(ECamState.Rear, camera.CurrentState);
        Assert.True(rear.gameObject.activeSelf);
        // The rear camera follows a target parented to the kart, so it moves with the kart.
        Assert.Equal(driver.Kart.transform, rear.Follow.parent);
        Pad.SetAxis("LookBack", 0f);
        Engine.Frame();
        Assert.Equal(ECamState.Follow, camera.CurrentState);
        Assert.False(rear.gameObject.activeSelf);
    }

    [Fact]
    public void AnAiBesideTheIdealLineSteersTowardIt()
    {
        // The test needs at least two AI drivers from the race.
        List<Driver> ais = new List<Driver>(Race().Drivers.Values).FindAll(driver => driver.IsAi);
        ((RcKinematicPhysic)ais[0].Kart.GetVehiclePhysic()).Teleport(new Vector3(10f, 0f, 50f), Quaternion.identity);
        ((RcKinematicPhysic)ais[1].Kart.GetVehiclePhysic()).Teleport(new Vector3(-10f, 0f, 50f), Quaternion.identity);

        // Both AIs are at z 50, one 10 units to the right and one 10 units to the left, so a
        // single frame must steer them in opposite directions.
        Engine.Frame();

        Assert.True(ais[0].Kart.Steer < 0f);
        Assert.True(ais[1].Kart.Steer > 0f);
    }

    [Fact]
    public void TheCountdownsGoRumblesThePlayersPad()
    {
        // The track is built directly rather than through Race, so the countdown plays out instead
        // of being skipped.
        SingleRaceGameMode mode = RaceTests.BuildTrack<SingleRaceGameMode>();
        Engine.RunFrames(1);
        mode.SetGameState(E_GameState.Start);
        Image go = HudTests.Get<Image>(mode.GetLocalHumanDriver(0).Hud.Countdown, "m_spriteGo");
        // Waits up to 600 frames for the "go" sprite. The pad must not rumble before the countdown
        // ends.
        Assert.True(Engine.RunUntil(() => go.gameObject.activeSelf, 600));
        Assert.Equal(0f, Pad.GetVibration(0));

        // Calling the finish callback by hand ends the countdown, which moves the game into Race
        // and starts the rumble.
        go.GetComponent<HUDCountdownNumber>().OnFinishAnimation();

        Assert.Equal(E_GameState.Race, mode.GameState);
        Assert.True(Pad.GetVibration(0) > 0f);
    }

    [Fact]
    public void Player0sThreeFpsButtonsTogetherToggleTheFpsDisplay()
    {
        GameObject display = new GameObject("Fps");
        Canvas canvas = display.AddComponent<Canvas>();
        // The controller's private text field is set to a Text on the same object.
        Set(display.AddComponent<FpsDisplayController>(), "m_fpsText", display.AddComponent<Text>());
        Engine.Frame();

        foreach (string action in new[] { "ToggleFpsMod1", "ToggleFpsMod2", "ToggleFpsMod3" })
        {
            Pad.SetButtonDown(action);
        }
        // All three buttons are down in the same frame, and after that frame the canvas is
        // enabled.
        Engine.Frame();
        Assert.True(canvas.enabled);

        // The first two were released: the third alone toggles nothing.
        Pad.SetButtonDown("ToggleFpsMod3");
        Engine.Frame();
        Assert.True(canvas.enabled);
    }
}

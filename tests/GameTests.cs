/*
 * Plays the Main and FreeMode scenes through Example.Do lines (drive, tap, wait, hit) and checks
 * GameManager's state, the scene objects and the saved PlayerData: truck setup, checkpoints and
 * the arrow, pickup and delivery, level completion and its save, health, pause and scene changes,
 * and upgrades. Each test begins a fresh world with Example.Start, whose second and third
 * arguments the assertions read as the level number and the truck index.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class GameTests : World {
    // Three checkpoints, the parking spot, then the park button and its wait: the same for pickup and delivery.
    static readonly string[] route = { "drive", "drive", "drive", "drive", "tap Levelparking", "wait 1.6" };

    /// <summary>
    /// Read on each use, so it follows the GameManager and level number of the latest start.
    /// </summary>
    static GameObject Cargo => Game.levelInfo[LevelSelectionScript.levelNumber].objectToTransport;
    /// <summary>
    /// Reached by position: the dialog's first child, then that child's third child.
    /// </summary>
    static GameObject NextButton => Game.levelCompleteDialog.transform.GetChild(0).GetChild(2).gameObject;

    /// <summary>
    /// Cosine of the angle between the arrow's forward, (0,0,1) turned by its rotation, and the way
    /// to its target: 1 when it points straight at it, 0 at a right angle; only the target distance
    /// is divided out, as a rotated unit vector keeps length one.
    /// </summary>
    static float Facing(LookAtTargetController arrow) {
        Vector3 toTarget = arrow.Target.position - arrow.transform.position;
        Vector3 forward = arrow.transform.rotation * new Vector3(0f, 0f, 1f);
        return (toTarget.x * forward.x + toTarget.y * forward.y + toTarget.z * forward.z) / toTarget.magnitude;
    }

    [Fact]
    public void StartPutsTheChosenTruckAtTheSpawnWithTheArrowOnTheFirstCheckpoint() {
        // Level 3 with truck 1: the controller must get that truck's saved engine values and the
        // truck must sit at the level's spawn.
        Example.Start("Main", 3, 1);
        LevelInfo level = Game.levelInfo[3];
        Engine engine = DataManager.instance.Load().vehiclesData[1].engineValues;
        var rcc = Game.player.GetComponent<RCC_CarControllerV3>();
        Assert.Equal((engine.maxSpeed, engine.maxEngineTorque, engine.brakeTorque), (rcc.maxspeed, rcc.engineTorque, rcc.brakeTorque));
        Assert.Equal(level.vehicleInstantiatePoint.position, Game.player.transform.position);
        Assert.True(level.startingPath[0].activeInHierarchy);
        Assert.Same(level.startingPath[0].transform, Arrow.Target);
        Assert.False(Game.help.activeSelf);
        // Level 0 shows the help panel, where level 3 does not.
        Example.Start("Main", 0, 1);
        Assert.True(Game.help.activeSelf);
    }

    [Fact]
    public void DrivingThroughACheckpointMovesTheArrowOnAndTurnsItThere() {
        Example.Start("Main", 0, 0);
        // One drive passes the first checkpoint; 0.02 is the length of one Host frame.
        Play("drive", "wait 0.02");
        Assert.Equal(new[] { "Pickup 2", "Cargo" }, Game.levelInfo[0].startingPath.Where(point => point.activeSelf).Select(point => point.name));
        Assert.Same(Game.levelInfo[0].startingPath[1].transform, Arrow.Target);
        // Right after the switch the arrow is still turning (below 0.99), two seconds later it is
        // nearly on target, and with smooth off a single frame is enough (above 0.9999).
        Assert.True(Facing(Arrow) < 0.99f);
        Play("wait 2");
        Assert.True(Facing(Arrow) > 0.999f);
        Arrow.smooth = false;
        Play("drive", "wait 0.02");
        Assert.True(Facing(Arrow) > 0.9999f);
    }

    [Fact]
    public void ParkingAtTheCargoLoadsItOnTheTruckAndTurnsTheArrowToTheDelivery() {
        Example.Start("Main", 0, 0);
        Play("drive", "drive", "drive", "drive");
        Assert.True(Game.parkingImage.gameObject.activeSelf);
        Play("tap Levelparking");
        Assert.False(Game.parkingImage.gameObject.activeSelf);
        // Tapping park makes exactly one smoke puff, at the cargo.
        Near(Cargo.transform.position, Host.Find("SmokePuff(Clone)").Single().transform.position);
        // Only after this wait is the cargo attached: it must end up under the truck, at its
        // materialInstantiatePoint.
        Play("wait 1.6");
        Transform point = Game.player.GetComponent<TriggerController>().materialInstantiatePoint;
        Assert.Same(Game.player.transform, point.parent);
        Assert.Same(Game.player.transform, Cargo.transform.parent);
        Near(point.position, Cargo.transform.position);
        Assert.Same(Game.levelInfo[0].endingPath[0].transform, Arrow.Target);
    }

    [Fact]
    public void ParkingAtTheDeliveryEndDropsTheCargoAndCompletesTheLevel() {
        Example.Start("Main", 0, 0);
        // Two routes: the first picks the cargo up, the second drops it at the last ending point.
        Play(route);
        Play(route);
        Assert.Null(Cargo.transform.parent);
        Near(Game.levelInfo[0].endingPath.Last().transform.position, Cargo.transform.position);
        Assert.False(Game.levelCompleteDialog.activeSelf);
        // The dialog appears only after a further wait; the save then holds 5000 earned and level
        // 2 unlocked.
        Play("wait 2.1");
        PlayerData save = DataManager.instance.Load();
        Assert.Equal((5000f, 2), (save.totalEarning, save.unlockedLevel));
        Assert.True(Game.levelCompleteDialog.activeSelf && NextButton.activeSelf);
        // Replaying level 0 must leave unlockedLevel at 2 rather than raise it to 3.
        Example.Start("Main", 0, 0);
        Play(route);
        Play(route);
        Play("wait 2.1");
        Assert.Equal(2, DataManager.instance.Load().unlockedLevel);
    }

    [Fact]
    public void AtTheLastLevelNeitherTheUnlockedLevelNorTheLevelNumberPassesTen() {
        Example.Start("Main", 10, 0);
        // The first start wrote a save; this one unlocks level 10 and keeps the truck data, so the
        // next start reads it.
        DataManager.instance.Save(new PlayerData { unlockedLevel = 10, vehiclesData = DataManager.instance.playerData.vehiclesData });
        Example.Start("Main", 10, 0);
        Play(route);
        Play(route);
        Play("wait 2.1");
        Assert.Equal(10, DataManager.instance.Load().unlockedLevel);
        Assert.False(NextButton.activeSelf);
        // At level 10 the Next button is hidden, and tapping it anyway must leave the level number
        // and the scene as they are.
        Play("tap NextButton", "wait 0.1");
        Assert.Equal((10, "Main"), (LevelSelectionScript.levelNumber, SceneManager.GetActiveScene().name));
    }

    [Fact]
    public void AParkingTapBeforeTheCargoOnlyMovesOn() {
        Example.Start("Main", 0, 0);
        // Parking before the cargo checkpoint only moves the arrow on: no puff appears and
        // isLevelStarted stays false.
        Play("tap Levelparking", "wait 2");
        Assert.Same(Game.levelInfo[0].startingPath[1].transform, Arrow.Target);
        Assert.Empty(Host.Find("SmokePuff(Clone)"));
        Assert.False(Game.isLevelStarted);
    }

    [Fact]
    public void PauseHoldsThePickupBackUntilResumed() {
        Example.Start("Main", 0, 0);
        // Pause, which sets timeScale to 0, is tapped right after parking; three seconds later the
        // cargo is still not loaded, though 1.6 is enough unpaused.
        Play("drive", "drive", "drive", "drive", "tap Levelparking", "tap PauseButton", "wait 3");
        Assert.NotSame(Game.player.transform, Cargo.transform.parent);
        Play("tap Resume", "wait 1.6");
        Assert.Same(Game.player.transform, Cargo.transform.parent);
    }

    [Fact]
    public void HitsLowerHealthAndColourItAndAHitAtZeroFailsTheLevel() {
        Example.Start("Main", 0, 0);
        Image fill = Game.vehicleHealthSlider.transform.GetChild(1).GetChild(0).GetComponent<Image>();
        // Health 100 minus 30 leaves 70, and the fill's green must be 0.7, health over 100.
        Play("hit 30");
        Assert.Equal(70f, Game.vehicleHealthSlider.value);
        Assert.Equal(0.7f, fill.color.g, 0.001f);
        // 70 - 90 would be -20; the slider clamps it to 0 and the fill is then pure red, yet only
        // the next hit, at 0, fails the level.
        Play("hit 90");
        Assert.Equal((0f, Color.red), (Game.vehicleHealthSlider.value, fill.color));
        Assert.False(Game.levelFialedDialog.activeSelf);
        Play("hit 1");
        Assert.True(Game.levelFialedDialog.activeSelf);
        Assert.False(Game.player.GetComponent<RCC_CarControllerV3>().canControl);
    }

    [Fact]
    public void PauseResumeRestartNextAndHome() {
        Example.Start("Main", 2, 0);
        Play("tap PauseButton", "wait 1");
        Assert.Equal((0f, true, "Main"), (Time.timeScale, Game.pauseMenuPanel.activeSelf, SceneManager.GetActiveScene().name));
        Play("tap Resume");
        Assert.Equal((1f, false), (Time.timeScale, Game.pauseMenuPanel.activeSelf));
        // Restart and Next reload the scene on the next frame, so the wait is needed before a new
        // GameManager exists; Next from level 2 must leave level 3's spawn parent active.
        GameManager before = Game;
        Play("tap Restart");
        Assert.True(Game.loading.activeSelf);
        Play("wait 0.1", "tap NextButton");
        Assert.NotSame(before, Game);
        Assert.True(Game.loading.activeSelf);
        Play("wait 0.1");
        Assert.True(Game.levelInfo[3].vehicleInstantiatePoint.parent.gameObject.activeSelf);
        Play("tap PauseButton", "tap Home");
        Assert.Equal((1f, true), (Time.timeScale, Game.loading.activeSelf));
        Play("wait 0.1");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        // Game == null uses the engine's overloaded ==, which is true for a null or a destroyed
        // object.
        Assert.True(Game == null);
    }

    [Fact]
    public void FreeDriveStartsTruckZeroAtLevelZerosSpawnAndFailsAtZeroHealth() {
        Example.Start("FreeMode", 5, 1);
        // FreeMode, though given level 5 and truck 1, must spawn Truck 0 at level 0's spawn and
        // hide the arrow.
        Assert.Equal("Truck 0(Clone)", Game.player.name);
        Assert.Equal(Game.levelInfo[0].vehicleInstantiatePoint.position, Game.player.transform.position);
        Assert.False(Arrow.gameObject.activeSelf);
        Assert.True(Game.help.activeSelf);
        // hit 100 empties health and hit 1 fails the level; Restart then reloads FreeMode on the
        // next frame.
        Play("hit 100", "hit 1", "tap Restart");
        Assert.True(Game.levelFialedDialog.activeSelf);
        Assert.False(Game.player.GetComponent<RCC_CarControllerV3>().canControl);
        Play("wait 0.1");
        Assert.Equal("FreeMode", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheClickPlaysOnlyWhileTheAudioPlays() {
        Example.Start("Main", 0, 0);
        Play("tap PlayClickSound");
        // isPlaying is a plain field in the stub, so clearing it must make the second tap silent.
        Game.GetComponent<AudioSource>().isPlaying = false;
        Play("tap PlayClickSound");
        // After Skip(1) one piece is left per occurrence of the line.
        Assert.Single(log.ToString().Split("AudioSource plays click").Skip(1));
    }

    [Fact]
    public void SavedUpgradesAreWhatTheTrucksControllerGetsAtTheNextStart() {
        Example.Start("Main", 0, 1);
        PlayerData save = DataManager.instance.Load();
        // Truck 1's saved maxSpeed starts at 110, as SaveTests checks, so adding 10 gives the 120
        // expected.
        save.vehiclesData[1].engineValues.UpgradeEngine(100);
        save.vehiclesData[1].engineValues.UpgradeBrake(200);
        save.vehiclesData[1].engineValues.UpgrademaxSpeed(10);
        DataManager.instance.Save(save);
        Example.Start("Main", 0, 1);
        var rcc = Game.player.GetComponent<RCC_CarControllerV3>();
        Assert.Equal((120f, 2700f, 3700f), (rcc.maxspeed, rcc.engineTorque, rcc.brakeTorque));
    }

    [Fact]
    public void TheSliderIsPressedBetweenPointerDownAndUp() {
        Example.Start("Main", 0, 0);
        Play("tap OnPointerDownSlider");
        Assert.True(InputController.instance.isPressed);
        Play("tap OnPointerUPSlider");
        Assert.False(InputController.instance.isPressed);
    }
}

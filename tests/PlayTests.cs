/*
 * Plays each feature of the bus game through the Game helpers. Each test either starts a new save
 * or restarts on the saved file, then calls the MissionManager methods that the menu and game
 * buttons use. It advances the engine with Engine.Run or Engine.Frame and reads the panel shown,
 * the UI texts and PlayerPrefs. PlayerPrefs writes every change to the test's file, and
 * Game.Start(restart: true) reads that file back, so a restart within one test checks what was
 * saved. The engine's static state is shared, so the tests rely on running one at a time.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Each of the game's features, played as a player plays it through the example.
public class PlayTests
{
    [Fact]
    public void StartOpensTheMenuAndRestoresTheSavedGameAfterARestart()
    {
        MissionManager game = Game.Start();
        Assert.Equal("Start", Game.Panel);
        Assert.Equal(200f, PlayerPrefs.GetFloat("Currency"));
        Assert.Equal("200", Game.UI.CurrencyText[0].text);
        Assert.True(Game.UI.GarageNext.activeInHierarchy);
        // On a new save only the first of the first five level buttons is open.
        Assert.Equal(new[] { true, false, false, false, false }, Game.UI.LevelButtons.Take(5).Select(button => button.interactable));
        Assert.True(game.Music && game.Sound);

        // Each call changes saved state: bus index 1, currency 200 + 50 = 250, a won level, and
        // sound and music off. The restart keeps the prefs file, so the asserts below see only
        // what was written to it.
        game.NextVehicle();
        game.FreeCash(50f);
        game.LevelSave(false);
        game.SoundTurn(false);
        game.MusicTurn(false);
        game = Game.Start(restart: true);
        Assert.Equal(1, game.VManager.m_currentVehicleIdx);
        Assert.Equal("250", Game.UI.CurrencyText[0].text);
        Assert.True(Game.UI.LevelButtons[1].interactable);
        Assert.False(game.Sound || game.Music);
        // Music off is expected to mute the background source as well as clear the flag.
        Assert.True(game.BGSound.mute);
    }

    [Fact]
    public void GarageStepsThroughTheBusesAndNotPastEitherEnd()
    {
        // PrevVehicle at bus 0 stays at 0, and seven NextVehicle calls from 0 stop at index 6, the
        // last one the garage steps to.
        MissionManager game = Game.Start();
        game.PrevVehicle();
        Assert.Equal(0, game.VManager.m_currentVehicleIdx);
        for (int i = 0; i < 7; i++)
        {
            game.NextVehicle();
        }
        Assert.Equal(6, game.VManager.m_currentVehicleIdx);
        // Stepping back to bus 5 saves SelectBus 5 and shows only garage bus 5, the camera at its
        // view, its prices and stat bars. Because this bus is not owned, the buy button shows
        // instead of Next.
        game.PrevVehicle();

        Assert.Equal(5, PlayerPrefs.GetInt("SelectBus"));
        Assert.Equal(new[] { 5 }, game.GarageVehicle.Select((bus, i) => bus.activeSelf ? i : -1).Where(i => i >= 0));
        Assert.Equal(game.GarageView[5].position, game.CameraObject.transform.position);
        Assert.Equal("3000", Game.UI.VehiclePriceText.text);
        Assert.Equal("$ 2.99", Game.UI.VehicleShopText.text);
        Assert.Equal(0.75f, Game.UI.PowerBar.localScale.x);
        Assert.Equal(0.76f, Game.UI.SuspensionBar.localScale.x);
        Assert.True(Game.UI.IAPButton[1].activeSelf);
        Assert.False(Game.UI.IAPButton[0].activeSelf);
        Assert.True(Game.UI.GarageBuy.activeSelf);
        Assert.False(Game.UI.GarageNext.activeSelf);
    }

    [Fact]
    public void BuyByCashTakesThePriceOnlyWhenThereIsEnough()
    {
        MissionManager game = Game.Start();
        game.NextVehicle();
        // Bus 1 costs more than the starting 200, so buying only shows the earn prompt and leaves
        // the balance as it was.
        game.BuyByCash();
        Assert.True(Game.UI.EarnPrompt.activeSelf);
        Assert.Equal(200f, game.GameCurrency);
        Assert.True(Game.UI.GarageBuy.activeSelf);

        // After FreeCash(400) the balance is 600 and the purchase leaves 100, so the price is 500.
        // The bus is saved under Bus2, one above its index.
        game.FreeCash(400f);
        game.BuyByCash();
        Assert.Equal(100f, PlayerPrefs.GetFloat("Currency"));
        Assert.True(Game.UI.GarageNext.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("Bus2"));
    }

    [Theory]
    [InlineData(1, "Bus2")]
    [InlineData(2, "Bus3")]
    [InlineData(5, "Bus6")]
    public void BuyByStoreOwnsTheBusOnlyWhenPaid(int bus, string key)
    {
        // Store keys are named one above the bus index, as in bus 1 to Bus2 and bus 5 to Bus6.
        // While the store is not paying the purchase changes nothing.
        MissionManager game = Game.StartOn(bus);
        game.BuyByStore();
        Assert.Equal(0, PlayerPrefs.GetInt(key));
        Assert.True(Game.UI.GarageBuy.activeSelf);

        // Once the store pays, the next call owns the bus and leaves the cash balance of 200
        // untouched.
        AppStore.SetPaying(true);
        game.BuyByStore();
        Assert.Equal(1, PlayerPrefs.GetInt(key));
        Assert.True(Game.UI.GarageNext.activeSelf);
        Assert.Equal(200f, game.GameCurrency);
    }

    [Fact]
    public void SelectLevelLoadsThePlaySceneAtThatLevel()
    {
        // SelectLevel(2) saves StartLevel 2, shows the Loading panel and labels the level
        // one-based with two digits, as LEVEL 03.
        Game.Start().SelectLevel(2);
        Assert.Equal(2, PlayerPrefs.GetInt("StartLevel"));
        Assert.Equal("Loading", Game.Panel);
        Assert.Equal("LEVEL 03", Game.UI.LevelText.text);
        // After 0.2 s the play scene is active with only level 2 shown and the bus at spawn point
        // 2. The Loading panel stays until a further second has run.
        Engine.Run(0.2f);

        MissionManager game = Game.Mission;
        Assert.Equal("Play(RCC)", SceneManager.GetActiveScene().name);
        Assert.Equal(new[] { 2 }, game.Levels.Select((level, i) => level.activeSelf ? i : -1).Where(i => i >= 0));
        Assert.Equal(game.SpawnPoint[2].transform.position, game.PlayerIns.transform.position);
        GameLevels.MissionData mission = game.GMissionLevels[0].MissionIndex[2];
        // The markers are found by their clone names, which Instantiate builds by adding (Clone)
        // to the original's name.
        Assert.Equal(mission.PickUpPoint.transform.position, Engine.SceneObjects.Single(found => found.name == "PickMarker(Clone)").transform.position);
        Assert.Equal(mission.DropPoint.transform.position, Engine.SceneObjects.Single(found => found.name == "DropMarker(Clone)").transform.position);
        Assert.True(game.StopPassanger[2].activeInHierarchy);
        Assert.Equal("Loading", Game.Panel);
        Engine.Run(1f);
        Assert.Equal("GamePanel", Game.Panel);

        // NextLevel followed by PrevLevel lands back on level 2, with the bus moved to its spawn
        // again.
        game.NextLevel();
        game.PrevLevel();
        Assert.Equal(new[] { 2 }, game.Levels.Select((level, i) => level.activeSelf ? i : -1).Where(i => i >= 0));
        Assert.Equal(game.SpawnPoint[2].transform.position, game.PlayerIns.transform.position);

        // Level 1 is the lowest PrevLevel reaches: a refused call keeps the level.
        game.PrevLevel();
        game.PrevLevel();
        Assert.Equal(1, game.LevelNum);
        Assert.Equal(new[] { 1 }, game.Levels.Select((level, i) => level.activeSelf ? i : -1).Where(i => i >= 0));
    }

    [Fact]
    public void FreeModeShowsTheLevelsOneByOneAndHidesTheFreeModeObjects()
    {
        // Free mode labels the level FREE MODE, puts the bus at spawn point 0 and hides the free
        // mode objects.
        Game.Start().FreeMode();
        Assert.Equal("FREE MODE", Game.UI.LevelText.text);
        Engine.Run(0.2f);

        MissionManager game = Game.Mission;
        Assert.Equal(game.SpawnPoint[0].transform.position, game.PlayerIns.transform.position);
        Assert.All(game.FreeModeHideObject, hidden => Assert.False(hidden.activeSelf));
        // The levels turn on over time. At 1.2 s level 1 is on and level 3 is not, and at 3.2 s
        // every level is on.
        Engine.Run(1f);
        Assert.True(game.Levels[1].activeSelf);
        Assert.False(game.Levels[3].activeSelf);
        Engine.Run(2f);
        Assert.All(game.Levels, level => Assert.True(level.activeSelf));
    }

    [Fact]
    public void MissionCarriesThePassengersAndPaysOut()
    {
        MissionManager game = Game.Play(0);
        // MissionStart shows the Pick panel, hides the waiting passengers at stop 0 and shows them
        // on the bus. The first boarding opens the passenger view and camera, and the second
        // returns to the game panel.
        game.MissionStart();
        Assert.Equal("Pick", Game.Panel);
        Assert.False(game.StopPassanger[0].activeSelf);
        Assert.True(Game.Truck.Passangers.activeSelf);
        game.PassangerBoardOn();
        Assert.True(Game.Truck.PassangerView.activeSelf);
        Assert.True(RCCCamManager1.Instance.passangerCameraOn);
        game.PassangerBoardOn();
        Assert.Equal("GamePanel", Game.Panel);
        // After 2.5 s the view closes, the bus is no longer kinematic and the countdown shows 01 :
        // 57.
        Engine.Run(2.5f);
        Assert.False(Game.Truck.PassangerView.activeSelf);
        Assert.False(game.PlayerIns.GetComponent<Rigidbody>().isKinematic);
        Assert.Equal("01 : 57", Game.UI.TimeCountDown.text);

        // MissionEnd stops the timer and saves Level1 as 1. The balance is read before the two
        // drop-off boardings that open Complete.
        game.MissionEnd();
        Assert.False(Game.Timer.startCounter);
        Assert.Equal(1, PlayerPrefs.GetInt("Level1"));
        float balance = game.GameCurrency;
        game.PassangerBoardOn();
        game.PassangerBoardOn();
        Assert.Equal("Complete", Game.Panel);
        // The reward lines are expected in this order, and their total is 425.
        Assert.Equal(new[] { "1.5", "01 : 57", "100", "300", "25", "100", "5" }, Game.UI.LevelDataText.Select(text => text.text));
        Assert.Equal("425", Game.UI.TotalCash.text);
        // The 425 arrives only on the final boarding, on top of the balance read after MissionEnd.
        Assert.Equal(balance + 425f, PlayerPrefs.GetFloat("Currency"));

        // DoubleReward pays the 425 a second time and turns store button 16 off.
        game.DoubleReward();
        Assert.Equal(balance + 2 * 425f, game.GameCurrency);
        Assert.False(Game.UI.IAPButtonsObject[16].GetComponent<Button>().interactable);
    }

    [Fact]
    public void TimeUpAndReviveGiveTheMissionAnotherChance()
    {
        MissionManager game = Game.Play(0);
        game.MissionStart();
        // Leaving 0.5 s and running 1 s makes the timer fail and stop.
        Game.Timer.minutes = 0f;
        Game.Timer.seconds = 0.5f;
        Engine.Run(1f);
        Assert.True(Game.Timer.failed);
        Assert.False(Game.Timer.startCounter);
        // ContinueTime clears the failure and restarts the count, which shows 00 : 59 half a
        // second later.
        game.ContinueTime();
        Engine.Run(0.5f);
        Assert.False(Game.Timer.failed);
        Assert.Equal("00 : 59", Game.UI.TimeCountDown.text);

        // ContinueHealth brings a health of 0, and then a comfort of 0, up to 50; each is checked
        // on its own call.
        Game.Truck.healthPoint = 0f;
        game.ContinueHealth();
        Assert.Equal(50f, Game.Truck.healthPoint);
        Game.Truck.ComfortBar = 0f;
        game.ContinueHealth();
        Assert.Equal(50f, Game.Truck.ComfortBar);

        // LastPointUpdate moves a bus that has left its place back to the level's spawn, here
        // spawn 0 for level 0.
        game.PlayerIns.transform.position = new Vector3(7f, 0f, 7f);
        game.LastPointUpdate();
        Assert.Equal(game.SpawnPoint[0].transform.position, game.PlayerIns.transform.position);
    }

    [Fact]
    public void RetryStartsTheLevelAgainAndTheKeyTGoesBackToTheMenu()
    {
        MissionManager game = Game.Play(1);
        game.MissionStart();
        // The gas button's controller is reached through a private field, so that it can be held
        // down for a second of driving.
        RCCUIController gas = Game.Private<RCCMobileButtons>(game, "UIButtons").gasButton.GetComponent<RCCUIController>();
        gas.pressing = true;
        Engine.Run(1f);
        // Retry releases the gas, ends the mission and clears the countdown, and the game panel is
        // back 1.1 s later.
        game.Retry();
        Assert.False(gas.pressing);
        Assert.False(game.MissionActive);
        Assert.Equal("00 : 00", Game.UI.TimeCountDown.text);
        Engine.Run(1.1f);
        Assert.Equal("GamePanel", Game.Panel);

        // Pressing T in play goes through the Loading panel back to the menu scene.
        Engine.Frame(KeyCode.T);
        Assert.Equal("Loading", Game.Panel);
        Engine.Run(0.2f);
        Assert.Equal("HomeStart", SceneManager.GetActiveScene().name);

        // In free mode the checkpoint is the bus's spawn, not the saved level's.
        Game.Mission.FreeMode();
        Engine.Run(1.5f);
        game = Game.Mission;
        // Retry comes first here, so that LastPointUpdate runs on a fresh free-mode start.
        game.Retry();
        game.LastPointUpdate();
        Assert.Equal(game.SpawnPoint[0].transform.position, game.PlayerIns.transform.position);
    }

    [Fact]
    public void PauseStopsTimeAndEscapeOpensPauseOrTheEscapePanel()
    {
        MissionManager game = Game.Play(0);
        // Escape in play pauses, setting time scale 0 and the Pause panel. Calling GamePause again
        // resumes at 1 and returns to the game panel.
        Engine.Frame(KeyCode.Escape);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("Pause", Game.Panel);
        game.GamePause();
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("GamePanel", Game.Panel);

        // On the menu's start panel Escape opens the Escape panel instead.
        Game.Start();
        Engine.Frame(KeyCode.Escape);
        Assert.Equal("Escape", Game.Panel);
    }

    [Fact]
    public void SoundMusicGearAndHornFollowTheSwitches()
    {
        // Sound turned off on the menu leaves the listener running there. After a restart into
        // play, the saved SoundPref 0 pauses it.
        Game.Start().SoundTurn(false);
        Assert.False(AudioListener.pause);
        MissionManager game = Game.Play(0, restart: true);
        Assert.True(AudioListener.pause);
        Assert.Equal(0, PlayerPrefs.GetInt("SoundPref"));
        // With sound off the horn stays silent, and it plays once sound is on again.
        game.PlayHorn();
        Assert.False(Game.Truck.Horn.isPlaying);
        game.SoundTurn(true);
        game.PlayHorn();
        Assert.True(Game.Truck.Horn.isPlaying);
        // Music off mutes BGSound and saves MusicPref 0, and SetGear then shows the second gear in
        // place of the first.
        game.MusicTurn(false);
        Assert.True(game.BGSound.mute);
        Assert.Equal(0, PlayerPrefs.GetInt("MusicPref"));
        game.SetGear();
        Assert.True(game.CGear.Second.activeSelf);
        Assert.False(game.CGear.First.activeSelf);
    }

    [Fact]
    public void SpeedometerShowsTheSpeedReversingAsPositive()
    {
        MissionManager game = Game.Play(0);
        // A reversing speed of -7.25 is shown positive, with one decimal and padded to five
        // characters.
        game.VManager.VehicleRef[0].speed = -7.25f;
        Engine.Frame();
        Assert.Equal("  7.3", Game.UI.SpeedText.text);
    }

    [Fact]
    public void TheRestOfTheMenuDoesWhatItSays()
    {
        MissionManager game = Game.Start();
        // 100 from FreeCash and 50 from UpdateCurrency on top of the starting 200 give 350, both
        // shown and saved.
        game.FreeCash(100f);
        game.UpdateCurrency(50f);
        Assert.Equal("350", Game.UI.CurrencyText[0].text);
        Assert.Equal(350f, PlayerPrefs.GetFloat("Currency"));
        game.LevelAllUnlock();
        Assert.All(Game.UI.LevelButtons.Take(5), button => Assert.True(button.interactable));
        // ActivateBus shows the selected garage bus, and Unload turns every garage bus on.
        game.ActivateBus();
        Assert.True(game.GarageVehicle[0].activeSelf);
        game.Unload();
        Assert.All(game.GarageVehicle, bus => Assert.True(bus.activeSelf));

        // MoreGames is expected to write its link to the console, so Console.Out is swapped for a
        // StringWriter and restored before the assert.
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        game.MoreGames("https://games.test/more");
        Console.SetOut(console);
        Assert.Contains("https://games.test/more", output.ToString());
        // ResetSaveData empties PlayerPrefs, and GameExit marks the engine as quit.
        game.ResetSaveData();
        Assert.False(PlayerPrefs.HasKey("Currency"));
        game.GameExit();
        Assert.True(Engine.HasQuit);
    }
}

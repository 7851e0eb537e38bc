/*
 * Checks the rules behind the features with direct calls instead of playing a level through. Each
 * test starts a new game and sets the fields a rule reads, such as the bus index, health, time
 * taken, level number or store flags. It then calls the rule's method and asserts the result. The
 * bonus tests write straight into the truck and timer fields that HealthBonusM and TimeBonusM
 * read.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The rules that the game's features rest on.
public class RuleTests
{
    // Level 1 gives 120 seconds: the time bands end at 42, 84 and 120 seconds taken.
    [Theory]
    [InlineData(0, 30f, 75f, 25f)]
    [InlineData(2, 60f, 75f, 10f)]
    [InlineData(3, 30f, 150f, 35f)]
    [InlineData(4, 100f, 150f, 10f)]
    [InlineData(5, 60f, 225f, 35f)]
    [InlineData(5, 100f, 225f, 15f)]
    [InlineData(1, 130f, 75f, 0f)]
    public void BonusesFollowTheBusAndItsBand(int bus, float taken, float healthBonus, float timeBonus)
    {
        // With health 60 of 80, buses 0 to 2 give a health bonus of 75, buses 3 and 4 give 150,
        // and bus 5 gives 225. In the time bonus, 30 s falls in the first band (25 for bus 0, 35
        // for bus 3) and 60 s in the second (10 for bus 2, 35 for bus 5). 100 s falls in the third
        // (10 for bus 4, 15 for bus 5), and 130 s, past 120, gives nothing.
        MissionManager game = Game.Start();
        game.VManager.m_currentVehicleIdx = bus;
        Game.Truck.MaxHP = 80f;
        Game.Truck.healthPoint = 60f;
        Game.Timer._thetimetaken = taken;
        game.HealthBonusM();
        game.TimeBonusM();
        Assert.Equal(healthBonus, game.HealthBonus);
        Assert.Equal(timeBonus, game.TimeBonus);
    }

    [Fact]
    public void HealthBonusIsCappedForTheFirstBusesAndUncappedForTheLast()
    {
        // A health of 150 gives bus 0 a bonus capped at 100, while bus 6 gets the full 150.
        MissionManager game = Game.Start();
        Game.Truck.healthPoint = 150f;
        game.HealthBonusM();
        Assert.Equal(100f, game.HealthBonus);
        game.VManager.m_currentVehicleIdx = 6;
        game.HealthBonusM();
        Assert.Equal(150f, game.HealthBonus);
    }

    [Fact]
    public void LevelTextHasNoPaddingFromLevelTen()
    {
        MissionManager game = Game.Start();
        // LevelNum 9 is shown one-based as LEVEL 10, where two digits need no leading zero.
        game.LevelNum = 9;
        game.Restart();
        Assert.Equal("LEVEL 10", Game.UI.LevelText.text);
    }

    [Fact]
    public void WinningALevelOpensTheNextKeyUpToTheExtraLock()
    {
        // A new save already holds the key Level2 while Level0 reads 0; lock 0 is off and lock 4
        // is on.
        MissionManager game = Game.Start();
        Assert.True(PlayerPrefs.HasKey("Level2"));
        Assert.Equal(0, PlayerPrefs.GetInt("Level0"));
        Assert.False(Game.UI.LevelLock[0].activeSelf);
        Assert.True(Game.UI.LevelLock[4].activeSelf);
        // Winning level 4 saves Level5 as 1 and takes lock 5 off, so the key opened is LevelNum +
        // 1.
        game.LevelNum = 4;
        game.LevelSave(false);
        Assert.Equal(1, PlayerPrefs.GetInt("Level5"));
        Assert.False(Game.UI.LevelLock[5].activeSelf);
    }

    [Fact]
    public void StoreFlagsTurnOffTheirButtonsInBothScenes()
    {
        // The flags are written straight into PlayerPrefs, and the restart reads them back. The
        // menu then turns off store buttons 0 to 6 and 9, opens the first five levels and lets
        // Next follow a bus that was never bought.
        Game.Start();
        PlayerPrefs.SetInt("FullUnlock", 1);
        PlayerPrefs.SetInt("RemoveAds", 1);
        Game.Start(restart: true);
        GameObject[] store = Game.UI.IAPButtonsObject;
        Assert.False(store[4].GetComponent<Button>().enabled);
        Assert.False(store[5].GetComponent<Button>().interactable);
        Assert.False(store[6].GetComponent<Button>().enabled);
        Assert.False(store[9].GetComponent<Button>().interactable);
        Assert.All(new[] { 0, 1, 2, 3 }, i => Assert.False(store[i].activeSelf));
        Assert.False(store[3].GetComponent<Image>().enabled);
        Assert.All(Game.UI.LevelButtons.Take(5), button => Assert.True(button.interactable));
        Game.Mission.NextVehicle();
        Assert.True(Game.UI.GarageNext.activeSelf);

        // In the play scene the flags hide store button 9 and make buttons 10 to 15
        // non-interactable.
        Game.Play(0, restart: true);
        store = Game.UI.IAPButtonsObject;
        Assert.False(store[9].activeSelf);
        Assert.All(Enumerable.Range(10, 6), i => Assert.False(store[i].GetComponent<Button>().interactable));
    }

    [Fact]
    public void LoadingShowsItsProgressUntilThePlaySceneOpens()
    {
        // Loading shows 0%, 30%, 60% and 99% over four frames while the menu scene stays, and the
        // fifth frame opens the play scene.
        Game.Start().SelectLevel(0);
        string[] shown = Enumerable.Range(0, 4).Select(frame =>
        {
            Engine.Frame();
            return Game.UI.m_Text.text;
        }).ToArray();
        Assert.Equal(new[] { "0%", "30%", "60%", "99%" }, shown);
        Assert.Equal("HomeStart", SceneManager.GetActiveScene().name);
        Engine.Frame();
        Assert.Equal("Play(RCC)", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TimerSplitsItsLimitAndBorrowsFromMinutes()
    {
        Game.Start();
        GameTimer timer = Game.Timer;
        // 200 s splits into 3 min 20 s, shown as 03 : 20.
        timer.ConvertSecondsToMinutes(200f);
        Assert.Equal((3f, 20f, "03 : 20"), (timer.minutes, timer.seconds, timer.timerText));
        timer.ConvertSecondsToMinutes(60f);
        // Both flags are set so that the counter runs. Starting from 60 s, half a second borrows a
        // minute, leaving 0 min 59.5 s shown as 00 : 59, with 0.5 s recorded as taken.
        timer.startCounter = true;
        timer.startTime = true;
        Engine.Run(0.5f);
        Assert.Equal("00 : 59", timer.ReturnSecondsToMinutes());
        Assert.Equal(0.5f, timer._thetimetaken, 3);
        timer.ResetTImer();
        Assert.Equal((0f, 0f, 0f, "00 : 00"), (timer.minutes, timer.seconds, timer._thetimetaken, timer.timerText));
    }

    [Fact]
    public void SetPanelByNameShowsThatPanelAlone()
    {
        Game.Start();
        Game.UI.SetPanel("Complete");
        Assert.Equal("Complete", Game.Panel);
    }

    [Fact]
    public void EscapeActsOnlyFromTheGamePanelOrTheStartPanel()
    {
        // Escape on the Complete panel leaves time running, and during loading the Loading panel
        // stays.
        Game.Play(0);
        Game.UI.SetPanel("Complete");
        Engine.Frame(KeyCode.Escape);
        Assert.Equal(1f, Time.timeScale);

        Game.Start().SelectLevel(0);
        Engine.Frame(KeyCode.Escape);
        Assert.Equal("Loading", Game.Panel);
    }

    [Fact]
    public void BuyingTheBusRestoredAtStartOwnsThatBusAndOpensNoLevel()
    {
        // Stepping to bus 3 is saved, so the restarted garage opens on it. 200 + 1500 covers its
        // price, and buying saves Bus4 but leaves Level4 at 0.
        Game.StartOn(3);
        MissionManager game = Game.Start(restart: true);
        game.FreeCash(1500f);
        game.BuyByCash();
        Assert.Equal(1, PlayerPrefs.GetInt("Bus4"));
        Assert.True(Game.UI.GarageNext.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("Level4"));
    }

    [Fact]
    public void AnAutoDoorBusOpensByItselfAtTheDropPoint()
    {
        // With bus 5 saved as selected, MissionStart shows the DoorOpen panel and MissionEnd opens
        // the door by itself, so a single boarding reaches Complete.
        Game.StartOn(5);
        MissionManager game = Game.Play(0, restart: true);
        game.MissionStart();
        Assert.Equal("DoorOpen", Game.Panel);
        game.MissionEnd();
        Assert.True(Game.Truck.DoorOn);
        game.PassangerBoardOn();
        Assert.Equal("Complete", Game.Panel);
    }
}

using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine's state is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game through the example's scene builder and the engine loop, as a player would.
public static class Game
{
    private static readonly string prefsFile = Path.Combine(Path.GetTempPath(), "bus-game-tests-" + System.Environment.ProcessId + ".txt");

    public static UIManager UI { get { return UIManager.Instance; } }
    public static MissionManager Mission { get { return MissionManager.instance; } }
    public static ManagerOnTruck Truck { get { return Mission.PlayerIns.GetComponent<ManagerOnTruck>(); } }
    public static GameTimer Timer { get { return Private<GameTimer>(Mission, "GTime"); } }
    public static string Panel { get { return UI.PanelList.Single(panel => panel.activeSelf).name; } }

    // A new saved game unless restart is set: then the program starts again on the saved one.
    public static MissionManager Start(bool restart = false)
    {
        if (!restart)
        {
            File.Delete(prefsFile);
            AppStore.SetPaying(false);
        }
        PlayerPrefs.FilePath = prefsFile;
        SceneBuilder.Register();
        Engine.LoadScene(0);
        return Mission;
    }

    // A new game with the garage stepped on to that bus.
    public static MissionManager StartOn(int bus)
    {
        MissionManager game = Start();
        for (int i = 0; i < bus; i++)
        {
            game.NextVehicle();
        }
        return game;
    }

    // Chooses the level in the menu and plays until the game panel shows.
    public static MissionManager Play(int level, bool restart = false)
    {
        Start(restart).SelectLevel(level);
        Engine.Run(1.5f);
        return Mission;
    }

    public static T Private<T>(object target, string field)
    {
        return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
    }
}

// The engine's part: builds the two scenes, "HomeStart" (menu and garage) and "Play(RCC)", in
// code in place of the scene files, and sets every field as Unity's scene loading would, private
// [SerializeField] fields by name.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class SceneBuilder
{
    /// <summary>
    /// The seven-entry arrays below (VehiclePrise, VehicleShop, IAPActiveNum) have one entry per
    /// bus, so they must change along with BusCount.
    /// </summary>
    public const int LevelCount = 5;
    public const int BusCount = 7;

    public static void Register()
    {
        // HomeStart gets build index 0, the one Program loads first, and Play(RCC) gets index 1.
        // Both scenes use the same builder and differ only in the menu flag.
        Engine.Register(("HomeStart", () => Build(true)), ("Play(RCC)", () => Build(false)));
    }

    // One builder serves both scenes; in the menu, choosing a level loads the play scene.
    private static void Build(bool menu)
    {
        GameObject manager = Make("GameManager", null);
        MissionManager mission = manager.AddComponent<MissionManager>();
        Transform canvas = Make("Canvas", null).transform;
        UIManager ui = canvas.gameObject.AddComponent<UIManager>();
        // Every panel starts inactive, so UIManager.SetPanel decides which one shows. The order
        // fixes the indices used below: 0 Start, 2 Loading, 3 Pause, 5 GamePanel, 7 Complete.
        // SetPanel(string) finds panels by these names.
        ui.PanelList = new[] { "Start", "Escape", "Loading", "Pause", "DoorOpen", "GamePanel", "Pick", "Complete" }
            .Select(name => Make<Image>(name, canvas, false).gameObject).ToList();
        ui.StartPanel = ui.PanelList[0];
        Transform start = ui.PanelList[0].transform, loading = ui.PanelList[2].transform;
        Transform game = ui.PanelList[5].transform, complete = ui.PanelList[7].transform;

        // The start panel holds the garage, the level buttons and the menu's store buttons.
        ui.CurrencyText = new List<Text> { Make<Text>("Cash", start), Make<Text>("Cash", complete) };
        // CurrencyText holds two cash texts, one on the start panel and one on the complete panel.
        ui.GarageNext = Make<Button>("Next", start).gameObject;
        ui.GarageBuy = Make<Button>("Buy", start).gameObject;
        // The price text is a child of the Buy button, so hiding the button hides its price.
        ui.VehiclePriceText = Make<Text>("Price", ui.GarageBuy.transform);
        ui.IAPButton = new[] { Make<Button>("BuyCash", start).gameObject, Make<Button>("BuyStore", start).gameObject };
        ui.VehiclePriceText1 = Make<Text>("Price", ui.IAPButton[0].transform);
        ui.VehicleShopText = Make<Text>("StorePrice", ui.IAPButton[1].transform);
        // One entry per bus index. It is nonzero just where VehicleShop has a store price, at
        // indices 1, 2 and 5.
        ui.IAPActiveNum = new[] { 0, 2, 2, 0, 0, 2, 0 };
        ui.PowerBar = Make<Image>("Power", start).transform;
        ui.TorqueBar = Make<Image>("Torque", start).transform;
        ui.GripBar = Make<Image>("Grip", start).transform;
        ui.SuspensionBar = Make<Image>("Suspension", start).transform;
        // The prompt is built hidden and gets its text here; UIManager.EarnPromptState shows or
        // hides it.
        ui.EarnPrompt = Make<Text>("EarnPrompt", start, false).gameObject;
        ui.EarnPrompt.GetComponent<Text>().text = "Not enough cash";
        // One more lock than levels, for the level that winning the last one would open.
        ui.LevelButtons = Enumerable.Range(1, LevelCount + 1).Select(i => Make<Button>("Level" + i, start, i <= LevelCount)).ToArray();
        // Each lock is a child of its button, so LevelLock[i] pairs with LevelButtons[i]. The
        // sixth button, Level6, is built inactive because i <= LevelCount fails for it.
        ui.LevelLock = ui.LevelButtons.Select(button => Make<Image>("Lock", button.transform).gameObject).ToArray();
        // Seventeen buttons: IAP0 to IAP9 go on the start panel, IAP10 to IAP15 on the pause
        // panel, and index 16, DoubleReward, on the complete panel. For example, i = 12 gives
        // IAP12 under Pause.
        ui.IAPButtonsObject = Enumerable.Range(0, 17)
            .Select(i => Make<Button>(i == 16 ? "DoubleReward" : "IAP" + i, i < 10 ? start : i < 16 ? ui.PanelList[3].transform : complete).gameObject).ToArray();
        ui.IAPButtonsObject[3].AddComponent<Image>();
        // The toggles hang on the canvas itself, outside any panel, so switching panels never
        // hides them. Each starts showing its "On" image.
        ui.SoundToggle = Toggle("Sound On", "Sound Off", canvas);
        ui.MusicToggle = Toggle("Music On", "Music Off", canvas);

        ui.LevelText = Make<Text>("LevelText", loading);
        ui.m_Text = Make<Text>("Progress", loading);
        ui.LevelBack = Make<Image>("LevelBack", loading).gameObject;
        ui.TimeCountDown = Make<Text>("Timer", game);
        ui.SpeedText = Make<Text>("Speed", game);
        ui.ComfortBar = Make<Slider>("Comfort", game);
        ui.LevelDataText = new[] { "Distance", "Time", "XP", "LevelCash", "TimeBonus", "HealthBonus", "Passengers" }
            .Select(name => Make<Text>(name, complete)).ToArray();
        ui.TimeTaken = Make<Text>("TimeTaken", complete);
        ui.TotalCash = Make<Text>("TotalCash", complete);
        mission.CGear = Toggle("Gear D", "Gear R", game);
        RCCMobileButtons controls = Make<RCCMobileButtons>("Controls", game);
        // Each name plus "Button" must match a field of RCCMobileButtons. This is the same naming
        // that Program's press command reads back.
        foreach (string button in new[] { "gas", "brake", "handbrake", "right", "left", "boost" })
        {
            GameObject made = Make<Button>(button, controls.transform).gameObject;
            made.AddComponent<RCCUIController>();
            typeof(RCCMobileButtons).GetField(button + "Button").SetValue(controls, made);
        }
        mission.RccMobileButtonInput = controls;
        // The private UIButtons field gets the same controls object as the public
        // RccMobileButtonInput.
        Set(mission, "UIButtons", controls);
        // UIManager.FreeModeChange hides these two objects, the timer and the comfort bar, when
        // the FreeModeOn pref is 1.
        mission.FreeModeHideObject = new List<GameObject> { ui.TimeCountDown.gameObject, ui.ComfortBar.gameObject };

        // The services and the camera.
        Set(mission, "GTime", manager.AddComponent<GameTimer>());
        mission.IAPPurchase = manager.AddComponent<Purchaser>();
        mission.RTCount = manager.AddComponent<RealTimeCounts>();
        mission.AdmobAds = manager.AddComponent<adMobManager>();
        mission.UnityAds = manager.AddComponent<UnityAdsExample>();
        mission.BGSound = manager.AddComponent<AudioSource>();
        // The camera is a root object, and its RCCCamManager1 points back to its own
        // RCCCarCamera1.
        RCCCarCamera1 carCamera = Make<RCCCarCamera1>("Main Camera", null);
        carCamera.gameObject.AddComponent<RCCCamManager1>().carCamera = carCamera;
        mission.CameraObject = carCamera.gameObject;

        // The buses: the drivable ones and the garage's display ones, with a view of each.
        VehicleManager vehicles = Make<VehicleManager>("Vehicles", null);
        mission.VManager = vehicles;
        // Bus5, Bus6 and Bus7 get AutoDoor, since i > 4. VehicleRef[i] is the controller of
        // vehicles[i]; Program's speed command relies on the shared index.
        vehicles.vehicles = Enumerable.Range(1, BusCount).Select(i => Bus("Bus" + i, vehicles.transform, i > 4)).ToArray();
        vehicles.VehicleRef = vehicles.vehicles.Select(bus => bus.GetComponent<RCCCarController>()).ToArray();
        Transform garage = Make("Garage", null).transform;
        // The garage display buses all start inactive. The same list goes into GarageVehicle and
        // the private SceneObject, so both refer to the same objects.
        List<GameObject> garageBuses = Enumerable.Range(1, BusCount).Select(i => Make("GarageBus" + i, garage, false)).ToList();
        mission.GarageVehicle = garageBuses;
        Set(mission, "SceneObject", garageBuses);
        // View i stands at x = 10·i, z = -5, so GarageView3 is at (30, 0, -5). The spawn view is
        // at (0, 0, -10).
        mission.GarageView = Enumerable.Range(1, BusCount).Select(i => Place("GarageView" + i, garage, 10f * i, -5f)).ToArray();
        mission.SpawView = Place("SpawView", garage, 0f, -10f);
        // VehiclePrise is the cash price by bus index, from 0 for Bus1 to 4000 for Bus7.
        // VehicleShop holds the store prices, 0 where a bus has none.
        Set(mission, "VehiclePrise", new[] { 0, 500, 1000, 1500, 2000, 3000, 4000 });
        Set(mission, "VehicleShop", new[] { 0f, 0.99f, 1.99f, 0f, 0f, 2.99f, 0f });

        // The levels, each with its spawn point, its stop's passengers and its mission.
        Transform levels = Make("Levels", null).transform;
        // These three lists and MissionIndex run in parallel, with index i for level i + 1.
        mission.Levels = new List<GameObject>();
        mission.SpawnPoint = new List<GameObject>();
        mission.StopPassanger = new List<GameObject>();
        GameLevels missions = new GameLevels { MissionIndex = new GameLevels.MissionData[LevelCount] };
        for (int i = 0; i < LevelCount; i++)
        {
            Transform level = Make("Level" + (i + 1), levels).transform;
            mission.Levels.Add(level.gameObject);
            mission.SpawnPoint.Add(Place("SpawnPoint", level, 100f * i, 0f).gameObject);
            mission.StopPassanger.Add(Make("StopPassangers", level, false));
            // Level1 (i = 0): spawn at x 0, pickup at z 50, drop at z 400, 120 s, distance 1.5,
            // 100 XP, 300 cash, 5 passengers. Level5 (i = 4): x 400, 360 s, distance 5.5, 500 XP,
            // 700 cash, 9 passengers.
            missions.MissionIndex[i] = new GameLevels.MissionData
            {
                PickUpPoint = Place("PickUpPoint", level, 100f * i, 50f).gameObject,
                DropPoint = Place("DropPoint", level, 100f * i, 400f).gameObject,
                Timers = 120f + 60f * i,
                Distance = 1.5f + i,
                ExpPoints = 100 * (i + 1),
                CashPoints = 300f + 100f * i,
                Passenger = 5 + i
            };
        }
        // A single GameLevels entry carries all five missions.
        mission.GMissionLevels = new List<GameLevels> { missions };
        mission.PickPrefeb = Make("PickMarker", null);
        mission.DropPrefeb = Make("DropMarker", null);
        mission.LastPosition = Make("LastPosition", null);
        // LevelResetOn is true in both scenes. StartPlayScene and CameraUse are true only in the
        // menu scene.
        Set(mission, "LevelResetOn", true);
        Set(mission, "StartPlayScene", menu);
        Set(mission, "CameraUse", menu);
    }

    /// <summary>
    /// Both passenger objects start inactive, the same state ManagerOnTruck.ResetCall returns them
    /// to.
    /// </summary>
    private static GameObject Bus(string name, Transform parent, bool autoDoor)
    {
        GameObject bus = Make(name, parent);
        bus.AddComponent<Rigidbody>();
        bus.AddComponent<RCCCarController>();
        ManagerOnTruck truck = bus.AddComponent<ManagerOnTruck>();
        truck.AutoDoor = autoDoor;
        truck.Horn = bus.AddComponent<AudioSource>();
        truck.PassangerView = Make("PassangerView", bus.transform, false);
        truck.Passangers = Make("Passangers", bus.transform, false);
        return bus;
    }

    /// <summary>
    /// First starts active and Second inactive, matching a ToggleOption whose Number is 0.
    /// </summary>
    private static ToggleOption Toggle(string first, string second, Transform parent)
    {
        return new ToggleOption { First = Make<Image>(first, parent).gameObject, Second = Make<Image>(second, parent, false).gameObject };
    }

    /// <summary>
    /// The point gets the given x and z and a y of 0.
    /// </summary>
    private static Transform Place(string name, Transform parent, float x, float z)
    {
        Transform place = Make(name, parent).transform;
        place.position = new Vector3(x, 0f, z);
        return place;
    }

    /// <summary>
    /// A null parent makes a root object. Make&lt;T&gt; adds its component after SetActive, so
    /// inactive objects get their components while already inactive.
    /// </summary>
    private static GameObject Make(string name, Transform parent, bool active = true)
    {
        GameObject made = new GameObject(name);
        made.transform.parent = parent;
        made.SetActive(active);
        return made;
    }

    private static T Make<T>(string name, Transform parent, bool active = true) where T : Component, new()
    {
        return Make(name, parent, active).AddComponent<T>();
    }

    /// <summary>
    /// Only non-public instance fields are found. A public field or a misspelled name makes
    /// GetField return null, and SetValue then throws.
    /// </summary>
    private static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}

/*
 * Drives a bus-driving game across a menu scene and the "Play(RCC)" scene. It keeps currency, bus
 * unlocks and level unlocks in PlayerPrefs, runs the garage where buses are browsed and bought,
 * and starts, times, pays out and restarts missions. Start runs GameStart, which checks purchase
 * flags and restores the saved bus and currency; in the play scene it then starts the saved level
 * or free mode, and elsewhere it shows the start panel. State is shared across methods: prefKey
 * and TempInt are reused scratch values, and LevelNum and VManager.m_currentVehicleIdx index
 * several parallel lists. UI work goes through UIManager.Instance, and scene loads mostly run
 * through LoadSceneM3, which holds activation until loading reaches 90 percent.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using ControlFreak2;
using UnityEngine.SceneManagement;
using System;

public class MissionManager : MonoBehaviour {

    /// <summary>
    /// Set in Awake with no duplicate check, so when two managers exist, the one that wakes last is
    /// the one other code reaches.
    /// </summary>
    public static MissionManager instance;
    /// <summary>
    /// Mission data grouped by level type; LevelType picks the group and LevelNum the mission
    /// inside it, so each MissionIndex array must reach every level index used.
    /// </summary>
    public List<GameLevels> GMissionLevels = new List<GameLevels>();
    /// <summary>
    /// Starting balance, used only when no "Currency" pref exists; GetCurrency then saves it, and
    /// afterwards the saved value replaces it on every start.
    /// </summary>
    public float GameCurrency = 200f;
    public int LevelUnLock = 1;

    [Header("Level Game Object")]
    public int LevelType;
    /// <summary>
    /// Index of the active mission, shared by Levels, SpawnPoint, StopPassanger and the mission
    /// arrays, and saved as "StartLevel".
    /// </summary>
    public int LevelNum;
    [SerializeField] private GameObject GetLevel;

    /// <summary>
    /// Level roots, one per mission index; SelectLevel shows only the chosen one, while free mode
    /// switches them all on through LoadLevel.
    /// </summary>
    public List<GameObject> Levels;    
    public List<GameObject> SpawnPoint;
    public List<GameObject> StopPassanger;
    public GameObject PickPrefeb, DropPrefeb;
    /// <summary>
    /// Scratch integer reused by LevelTextM and LevelSave; its value between calls means nothing.
    /// </summary>
    int TempInt;

    [Header("Player Refrence")]
    public GameObject PlayerIns;
    /// <summary>
    /// Holds the bus list and the current index that every bus lookup in this class uses.
    /// </summary>
    public VehicleManager VManager;
    public GameObject CameraObject;
    public float speed;
    public bool StartGame;
    public string VSpeed;
    public int PlayerXP;

    /// <summary>
    /// Minutes added to the mission timer each time ContinueTime is used.
    /// </summary>
    [SerializeField] private float ADDTime = 1f;
    [SerializeField] private bool LastSpawn = true;
    /// <summary>
    /// Payout of the last completed mission, cash points plus both bonuses; DoubleReward reads it
    /// and doubles it.
    /// </summary>
    [SerializeField] private float TotalCash;
    /// <summary>
    /// Set from the saved "FreeModeOn" flag at start; when true, SelectLevel skips level switching
    /// and SelectaLevel skips the stop passengers.
    /// </summary>
    [SerializeField] private bool FreeModeOn;

    public List<GameObject> FreeModeHideObject;
    public RCCSkidmarks SkidMarkOn;
    public RCCDashboardInputs RccDashBoard;
    public RCCMobileButtons RccMobileButtonInput;

    [Header("Passanger Calc")]
    public int PassangerCount;

    [Header("Garage Setup")]
    public List<GameObject> GarageVehicle;
    public Transform[] GarageView;
    public Transform SpawView;
    /// <summary>
    /// Cash price per bus index, shown in the garage and charged by BuyByCash; it needs an entry
    /// for every bus index.
    /// </summary>
    [SerializeField] private int[] VehiclePrise;
    /// <summary>
    /// Store price per bus index, shown with a leading "$ ".
    /// </summary>
    [SerializeField] private float[] VehicleShop;
    /// <summary>
    /// Bus index whose garage camera goes to SpawView instead of its GarageView slot; the default
    /// 10 lies past the seven bus indices, 0 to 6, that SelectBus handles.
    /// </summary>
    [SerializeField] private int StartViewNum = 10;
    /// <summary>
    /// Shared PlayerPrefs key written by SelectBus, BuyBus and LevelSave; each call overwrites it,
    /// so it holds only the key of the latest of these calls.
    /// </summary>
    string prefKey;
    [SerializeField] private bool CameraUse;

    [Header("Active Mission")]
    public bool MissionActive;
    [SerializeField]
    private GameTimer GTime;
    [Space(10f)]
    [SerializeField]
    private RCCMobileButtons UIButtons;
    public GameObject LastPosition;
    [Space(10f)]
    public float HealthBonus;
    public float TimeBonus;

    [Header("After Garage")]
    public int SceneCount;
    [SerializeField] private bool LevelResetOn;
    [SerializeField] private bool StartPlayScene;
    [SerializeField] private List<GameObject> SceneObject;
    public Purchaser IAPPurchase;
    public RealTimeCounts RTCount;

    [Header("Play Controls")]
    public bool TimeMode;
    /// <summary>
    /// Gear toggle whose Number flips between 0 and 1 in SetGear.
    /// </summary>
    public ToggleOption CGear, Gear;
    public bool Music, Sound;
    public bool DrawSteerRcc;
    public AudioSource BGSound;

    [Header("Loading...")]
    [SerializeField] private string loadProgress = "Loading...";
    [SerializeField] private string lastLoadProgress;
    /// <summary>
    /// LoadingActiveM3 chooses the staged loader in Restart and LoadGarage; LoadWaitKey makes that
    /// loader wait for the space key before activating.
    /// </summary>
    [SerializeField] private bool LoadingActiveM3 = true, LoadWaitKey;
    [SerializeField] private int scenenum;
    AsyncOperation asyncOperation;

    /// <summary>
    /// Instances made by SpawnObject go into the list below, so RemoveObject can destroy them
    /// before the next level spawns new ones.
    /// </summary>
    [Header("Garbage Collector")]
    [SerializeField] private List<GameObject> UsedList;
    [SerializeField] private bool DebugOn;

    [Header("Ads Refrence")]
    public UnityAdsExample UnityAds;
    public adMobManager AdmobAds;

    [Header("Bus Setup")]
    public float[] engineTorque;
    public float engineTorqueMAX = 6000;

    /// <summary>
    /// Sets the static instance during Awake, before any Start runs in the scene, so other
    /// components can use MissionManager.instance from their own Start.
    /// </summary>
    void Awake()
    {
        System.GC.Collect();
        instance = this;
    }

    void Start()
    {
        // Restores normal time in case the previous scene was left paused, since GamePause sets
        // timeScale to zero.
        Time.timeScale = 1;
        GameStart();
    }

    void GameStart()
    {
        Resources.UnloadUnusedAssets();
        // Falls back to a scene search when no Purchaser was assigned in the Inspector.
        if (!IAPPurchase)
        {
            IAPPurchase = FindObjectOfType<Purchaser>();
        }
        // Runs before the saved bus is restored; outside the play scene it ends by calling
        // SelectBus for whatever bus index VManager holds at that moment.
        IAPBuyCheck();        

        UsedList = new List<GameObject>();
        // Hides every level root when LevelResetOn is set, so only the one that SelectLevel
        // activates stays visible.
        LevelReset();
        // Restores the saved bus index, or saves the current one on first run, before any code
        // below indexes buses with it.
        SelectedBus();

        // Loads or seeds the saved balance and writes it to every currency text.
        GetCurrency();
        // Refreshes the garage ownership buttons, prices and stat bars for the restored bus.
        SelectBus(VManager.m_currentVehicleIdx);
        VehicleBar(VManager.m_currentVehicleIdx);

        // Only the play scene starts a level here; other scenes open the start panel.
        if (SceneManager.GetActiveScene().name == "Play(RCC)")
        { 
            // Free mode comes from the saved flag, so leaving through FreeMode or SelectLevel
            // decides how the next play scene begins.
            if (PlayerPrefs.GetInt("FreeModeOn") == 1)
            {
                FreeModeOn = true;
                // Turns on every level root gradually, half a second apart.
                LoadAllLevel();
            }
            else
            {
                FreeModeOn = false;
            }
            // Runs once FreeModeOn is loaded, so free mode sets up no mission level.
            DynamicStart();
            UIManager.Instance.FreeModeChange();
        }
        else
        {
            UIManager.Instance.SetPanel(UIManager.Instance.StartPanel);
        }
        // Refreshes every level lock icon from the saved unlocks and forces level 0 open.
        LevelSave();

        // On first run both music and sound default to on; the saved values then drive MusicTurn
        // and SoundTurn, and SoundTurn writes its value back.
        if (!PlayerPrefs.HasKey("MusicPref"))
        {
            PlayerPrefs.SetInt("MusicPref", 1);
            
        }
        if (!PlayerPrefs.HasKey("SoundPref"))
        {
            PlayerPrefs.SetInt("SoundPref", 1);
            
        }
        if (PlayerPrefs.GetInt("MusicPref") == 1)
        {
            MusicTurn(true);
        }
        else
        {
            MusicTurn(false);
        }
        if (PlayerPrefs.GetInt("SoundPref") == 1)
        {
            SoundTurn(true);           
        }
        else
        {
            SoundTurn(false);           
        }
       

    }

    /// <summary>
    /// Switches on every garage bus object at once.
    /// </summary>
    public void Unload()
    {
        foreach (GameObject buses in SceneObject)
        {
            buses.SetActive(true);
        }
    }

    /// <summary>
    /// Shows an ad, then shows the current bus's garage object; SceneObject must have an entry for
    /// each bus index.
    /// </summary>
    public void ActivateBus()
    {
        AdmobAds.showAds();
        SceneObject[VManager.m_currentVehicleIdx].SetActive(true);
    }

    /// <summary>
    /// Does nothing unless LevelResetOn is set in the Inspector.
    /// </summary>
    public void LevelReset()
    {
        if (LevelResetOn)
        {
            foreach (GameObject Play in Levels)
            {
                if (Play.activeInHierarchy)
                {
                    Play.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// On first run there is no "SelectBus" key, so the current VManager index is saved; afterwards
    /// the saved index wins.
    /// </summary>
    private void SelectedBus()
    {
        if (PlayerPrefs.HasKey("SelectBus"))
        {
            SelectedBus(false);
        }
        else
        {
            SelectedBus(true);
        }
    }

    /// <summary>
    /// True writes VManager.m_currentVehicleIdx to "SelectBus"; false reads that value back into
    /// VManager exactly as stored.
    /// </summary>
    public void SelectedBus(bool save)
    {
        if (save)
        {
            PlayerPrefs.SetInt("SelectBus", VManager.m_currentVehicleIdx);
        }
        else
        {
            VManager.m_currentVehicleIdx = PlayerPrefs.GetInt("SelectBus");
        }
    }

    /// <summary>
    /// Reads the saved start level into LevelNum even in free mode. Free mode calls SelectLevel(0),
    /// and SelectLevel then leaves the level roots alone. On first run it saves level 0 and starts
    /// it.
    /// </summary>
    public void DynamicStart()
    {
        if (PlayerPrefs.HasKey("StartLevel"))
        {
            LevelNum = PlayerPrefs.GetInt("StartLevel");
            if (FreeModeOn)            
                SelectLevel(0);
            
            else            
                SelectLevel(LevelNum);                        
        }
        else
        {
            PlayerPrefs.SetInt("StartLevel", 0);
            SelectLevel(0);
        }
    }

    /// <summary>
    /// Records the current scene and sets free mode in both the field and the saved flag. In the
    /// play scene it starts driving at once; elsewhere it shows the loading panel. StartPlayScene
    /// decides whether LoadGarage then loads the play scene.
    /// </summary>
    public void FreeMode()
    {
        SceneChange();
        FreeModeOn = true;
        PlayerPrefs.SetInt("FreeModeOn", 1);

        if (SceneManager.GetActiveScene().name == "Play(RCC)")
        {
            StartGame = true;
            VManager.GameStart();
            VManager.SelectVehicle(VManager.m_currentVehicleIdx);
            UIManager.Instance.SetPanel("GamePanel");
            RCCCarCamera1.instance.enabled = true;
            RCCCarCamera1.instance.GameStart();
            UIManager.Instance.LevelBack.SetActive(false);
        }
        else
        {
            UIManager.Instance.SetPanel("Loading");
        }

        if (StartPlayScene)
        {
            LoadGarage();
        }
    }

    void LoadAllLevel()
    {
        StartCoroutine(LoadLevel());
    }
    /// <summary>
    /// Coroutine that activates the level roots one by one, waiting 0.5 seconds before each, so 20
    /// levels take about 10 seconds. WaitForSeconds uses scaled time, so a pause stalls it.
    /// </summary>
    IEnumerator LoadLevel()
    {
        foreach (GameObject play in Levels)
        {            
            yield return new WaitForSeconds(0.5f);
            if (!play.activeInHierarchy)
            {
                play.SetActive(true);
            }
        }
        StopCoroutine(LoadLevel());
    }

    /// <summary>
    /// Moves the garage to the next bus, bounded by GarageVehicle.Count. It swaps which SceneObject
    /// is shown, saves the new index, moves the camera and refreshes prices and buttons; with 7
    /// garage buses, index 6 is the last it reaches.
    /// </summary>
    public void NextVehicle()
    {
        if (VManager.m_currentVehicleIdx < GarageVehicle.Count - 1)
        {
            SceneObject[VManager.m_currentVehicleIdx].SetActive(false);            
            VManager.m_currentVehicleIdx++;
            SceneObject[VManager.m_currentVehicleIdx].SetActive(true);            

            SelectedBus(true);
            CameraTarget(VManager.m_currentVehicleIdx);
            SelectBus(VManager.m_currentVehicleIdx);
        }
    }

    /// <summary>
    /// Mirror of NextVehicle, stopping at index 0.
    /// </summary>
    public void PrevVehicle()
    {
        if (VManager.m_currentVehicleIdx > 0)
        {
            SceneObject[VManager.m_currentVehicleIdx].SetActive(false);
            VManager.m_currentVehicleIdx--;
            SceneObject[VManager.m_currentVehicleIdx].SetActive(true);

            SelectedBus(true);
            CameraTarget(VManager.m_currentVehicleIdx);
            SelectBus(VManager.m_currentVehicleIdx);
        }
    }

    public void CameraTarget(int num)
    {
        switch (num + 1)
        {

            case 1:
                break;
            case 2:
                break;
            case 3:
                break;
            case 4:
                break;
            case 5:
                break;
            case 6:
                break;
            case 7:
                break;
            default:
                break;
        }


        // A bus index equal to StartViewNum puts the camera at SpawView; any other index goes
        // through CameraSelected, which moves the camera only when CameraUse is set.
        if (StartViewNum != num)
        {
            CameraSelected();
        }
        else
        {
            CameraObject.transform.position = SpawView.position;
            CameraObject.transform.rotation = SpawView.rotation;
        }
    }

    /// <summary>
    /// Points the car camera at the current bus and copies the matching GarageView pose; GarageView
    /// needs an entry for each bus index.
    /// </summary>
    private void CameraSelected()
    {
        if (CameraUse)
        {            
            RCCCamManager1.Instance.carCamera.playerCar = VManager.vehicles[VManager.m_currentVehicleIdx].transform;
            CameraObject.transform.position = GarageView[VManager.m_currentVehicleIdx].transform.position;
            CameraObject.transform.rotation = GarageView[VManager.m_currentVehicleIdx].transform.rotation;
        }
    }

    /// <summary>
    /// Clears every PlayerPrefs key, including currency, unlocks and purchase flags; values already
    /// held in memory stay as they are.
    /// </summary>
    public void ResetSaveData()
    {
        PlayerPrefs.DeleteAll();
        Debug.Log("Data Reset Done");
    }

    /// <summary>
    /// Stores the given bus object as PlayerIns, which the mission, camera and passenger methods
    /// all read.
    /// </summary>
    private void PlayerRefrence(GameObject reference)
    {
        PlayerIns = reference;
        if (SceneManager.GetActiveScene().name == "Play(RCC)")
        {
        }
    }

    /// <summary>
    /// Works out ownership for bus num and updates the garage. It sets prefKey to that bus's key,
    /// marks the key owned when a matching purchase flag is saved, then shows Next for owned buses
    /// and Buy for the rest. Bus 0 is always owned, while buses 3 and 4 have no flag of their own
    /// and rely on an earlier purchase or a bulk unlock. PlayerIns comes from VManager's index,
    /// while the key, prices and bars come from num.
    /// </summary>
    private void SelectBus(int num)
    {
        PlayerRefrence(VManager.vehicles[VManager.m_currentVehicleIdx].gameObject);
        prefKey = string.Empty;
        if (num == 0)
        {
            prefKey = "Bus1";
            PlayerPrefs.SetInt(prefKey, 1);

        }
        else if (num == 1)
        {
            prefKey = "Bus2";
            if (PlayerPrefs.GetInt("BuyBus1") == 1 || PlayerPrefs.GetInt("FullUnlock") == 1)
            {
                PlayerPrefs.SetInt(prefKey, 1);                
            }
        }
        else if (num == 2)
        {
            prefKey = "Bus3";
            if (PlayerPrefs.GetInt("BuyBus2") == 1 ||
                PlayerPrefs.GetInt("FullUnlock") == 1 || PlayerPrefs.GetInt("UnlockSpacial") == 1)
            {
                PlayerPrefs.SetInt(prefKey, 1);               
            }
        }
        else if (num == 3)
        {
            prefKey = "Bus4";
        }
        else if (num == 4)
        {
            prefKey = "Bus5";
        }
        else if (num == 5)
        {
            prefKey = "Bus6";
                                    
            if (PlayerPrefs.GetInt("BuyBus3") == 1 || PlayerPrefs.GetInt("FullUnlock") == 1
                || PlayerPrefs.GetInt("UnlockSpacial") == 1)
            {
                PlayerPrefs.SetInt(prefKey, 1);
               
            }
        }
        else if (num == 6)
        {
            prefKey = "Bus7";
            if (PlayerPrefs.GetInt("BuyBus3") == 1 || PlayerPrefs.GetInt("UnlockSpacial") == 1 || PlayerPrefs.GetInt("FullUnlock") == 1)
            {
                PlayerPrefs.SetInt(prefKey, 1);
                
            }
        }



        // A bulk unlock overrides every per-bus rule above.
        if (PlayerPrefs.GetInt("UnlockAllBus") == 1 || PlayerPrefs.GetInt("FullUnlock") == 1)
        {
            PlayerPrefs.SetInt(prefKey, 1);
        }

        // A missing key and a stored 0 both count as not owned.
        if (!PlayerPrefs.HasKey(prefKey))
        {
            CheckBuy(false);
        }
        else
        {
            if (PlayerPrefs.GetInt(prefKey) == 1)
            {
                CheckBuy(true);
            }
            else {

                CheckBuy(false);
            }
        }


        // Prices come from the Inspector arrays indexed by num, so both arrays need an entry for
        // each bus index.
        UIManager.Instance.VehiclePriceText.text = VehiclePrise[num].ToString();
        UIManager.Instance.VehiclePriceText1.text = VehiclePrise[num].ToString();
        UIManager.Instance.VehicleShopText.text = "$ " + VehicleShop[num].ToString();
        VehicleBar(num);

    }

    /// <summary>
    /// Sets the four stat bars for bus num from fixed fractions; bus 0, for example, shows power
    /// .55 and grip .85. Indices outside 0 to 6 leave the bars as they were. It then chooses the
    /// store button and lets UIManager hide garage objects.
    /// </summary>
    private void VehicleBar(int num)
    {
        if (num == 0)
        {
            SetVehicleBar(.55f, .35f, .85f, .69f);
        }
        else if (num == 1)
        {
            SetVehicleBar(.45f, .45f, .55f, .52f);
        }
        else if (num == 2)
        {
            SetVehicleBar(.55f, .75f, .45f, .62f);
        }
        else if (num == 3)
        {
            SetVehicleBar(.65f, .85f, .65f, .87f);
        }
        else if (num == 4)
        {
            SetVehicleBar(.68f, .85f, .88f, .94f);
        }
        else if (num == 5)
        {
            SetVehicleBar(.75f, .78f, .65f, .76f);
        }
        else if (num == 6)
        {
            SetVehicleBar(.77f, .71f, .81f, .87f);
        }
        GarageIAPBuy(num);
        UIManager.Instance.GarageHideObject();
    }

    /// <summary>
    /// Each value becomes the x scale of its bar, so 1 is a full bar and .5 a half bar.
    /// </summary>
    private void SetVehicleBar(float power, float torque, float grip, float suspension)
    {
        UIManager.Instance.PowerBar.localScale = new Vector3(power, 1, 1);
        UIManager.Instance.TorqueBar.localScale = new Vector3(torque, 1, 1);
        UIManager.Instance.GripBar.localScale = new Vector3(grip, 1, 1);
        UIManager.Instance.SuspensionBar.localScale = new Vector3(suspension, 1, 1);
    }

    /// <summary>
    /// IAPActiveNum values 0 and 1 show store button 0, the value 2 shows button 1, and any other
    /// value leaves both buttons as they are.
    /// </summary>
    private void GarageIAPBuy(int bus)
    {
        if (UIManager.Instance.IAPActiveNum[bus] == 0)
        {
            UIManager.Instance.IAPButton[0].SetActive(true);
            UIManager.Instance.IAPButton[1].SetActive(false);
        }
        else if (UIManager.Instance.IAPActiveNum[bus] == 1)
        {
            UIManager.Instance.IAPButton[0].SetActive(true);
            UIManager.Instance.IAPButton[1].SetActive(false);
        }
        else if (UIManager.Instance.IAPActiveNum[bus] == 2)
        {
            UIManager.Instance.IAPButton[1].SetActive(true);
            UIManager.Instance.IAPButton[0].SetActive(false);
        }
    }

    /// <summary>
    /// Shows exactly one of the two garage buttons: Next for an owned bus, Buy otherwise.
    /// </summary>
    private void CheckBuy(bool BusOn)
    {
        if (BusOn)
        {
            UIManager.Instance.GarageNext.SetActive(true);
            UIManager.Instance.GarageBuy.SetActive(false);
        }
        else
        {
            UIManager.Instance.GarageNext.SetActive(false);
            UIManager.Instance.GarageBuy.SetActive(true);
        }

    }

    /// <summary>
    /// Buys the current bus when its price fits the balance; a balance of 200 and a price of 150
    /// leave 50, which is saved before SaveBuy marks the bus owned. A price above the balance opens
    /// the earn prompt, and nothing is spent.
    /// </summary>
    public void BuyByCash()
    {
        if (DebugOn)
        {
            Debug.Log("Buy By Cash = " + prefKey);
        }

        if (VehiclePrise[VManager.m_currentVehicleIdx] <= GameCurrency)
        {
            GameCurrency = GameCurrency - VehiclePrise[VManager.m_currentVehicleIdx];
            UpdateCurrency();
            SaveBuy();
        }
        else
        {
            UIManager.Instance.EarnPromptState(true);
        }
    }

    /// <summary>
    /// Starts a store purchase only for bus indices 1, 2 and 5; other indices do nothing. Nothing
    /// here marks the bus owned; SelectBus grants it only once the matching flag is found saved.
    /// </summary>
    public void BuyByStore()
    {
        if (DebugOn)
        {
            Debug.Log("Buy By Cash = " + prefKey);
        }

        if (VManager.m_currentVehicleIdx == 1)
            IAPPurchase.BuyCoins13();
        else if (VManager.m_currentVehicleIdx == 2)
            IAPPurchase.BuyCoins14();
        else if (VManager.m_currentVehicleIdx == 5)
            IAPPurchase.BuyCoins15();
    }

    public void SaveBuy()
    {
        if (DebugOn)
        {
            Debug.Log("Selected Pref = " + prefKey);
        }

        // SelectBus sets prefKey to the current bus's key first, since LevelSave also writes
        // prefKey after the selection that GameStart makes.
        SelectBus(VManager.m_currentVehicleIdx);
        // Saves the bus as owned; BuyBus then rebuilds prefKey and switches Buy to Next.
        PlayerPrefs.SetInt(prefKey, 1);
        BuyBus(VManager.m_currentVehicleIdx);

    }

    /// <summary>
    /// Repeats the per-bus ownership rules to refresh the Buy and Next buttons. Unlike SelectBus,
    /// it leaves prices and stat bars alone, and for buses 5 and 6 it does not read
    /// "UnlockSpacial".
    /// </summary>
    private void BuyBus(int num)
    {
        prefKey = string.Empty;

        if (num == 0)
        {
            prefKey = "Bus1";
            PlayerPrefs.SetInt(prefKey, 1);
        }
        else if (num == 1)
        {
            prefKey = "Bus2";
            if (PlayerPrefs.GetInt("BuyBus1") == 1 || PlayerPrefs.GetInt("FullUnlock") == 1)
            {
                PlayerPrefs.SetInt(prefKey, 1);
            }
        }
        else if (num == 2)
        {
            prefKey = "Bus3";
            if (PlayerPrefs.GetInt("BuyBus2") == 1 ||
                PlayerPrefs.GetInt("FullUnlock") == 1 || PlayerPrefs.GetInt("UnlockSpacial") == 1)
            {
                PlayerPrefs.SetInt(prefKey, 1);
            }
        }
        else if (num == 3)
        {
            prefKey = "Bus4";
        }
        else if (num == 4)
        {
            prefKey = "Bus5";
        }
        else if (num == 5)
        {
            prefKey = "Bus6";

            if (PlayerPrefs.GetInt("BuyBus3") == 1 || PlayerPrefs.GetInt("FullUnlock") == 1)
            {
                PlayerPrefs.SetInt(prefKey, 1);
            }
        }
        else if (num == 6)
        {
            prefKey = "Bus7";
        }



        if (PlayerPrefs.GetInt("UnlockAllBus") == 1 || PlayerPrefs.GetInt("FullUnlock") == 1)
        {
            PlayerPrefs.SetInt(prefKey, 1);
        }

        if (!PlayerPrefs.HasKey(prefKey))
        {
            CheckBuy(false);
        }
        else
        {
            if (PlayerPrefs.GetInt(prefKey) == 1)
            {
                CheckBuy(true);
            }
            else {

                CheckBuy(false);
            }
        }
    }

    /// <summary>
    /// Central level switch. In the play scene outside free mode it hides the current level root,
    /// shows Levels[num] and sets passenger spawning; in other scenes it only stores num and clears
    /// the saved free mode flag. Both paths then save "StartLevel" and place the bus, and finally
    /// either load the play scene or show the loading panel with the level title.
    /// </summary>
    public void SelectLevel(int num)
    {
        SceneChange();
        if (SceneManager.GetActiveScene().name == "Play(RCC)")
        {
            if (!FreeModeOn)
            {
                // Hides the old root before LevelNum changes, since after the assignment the old
                // index is lost.
                Levels[LevelNum].SetActive(false);
                LevelNum = num;
                Levels[num].SetActive(true);
                PassangerActive();
            }
        }
        else
        {
            LevelNum = num;
            PlayerPrefs.SetInt("FreeModeOn", 0);

        }
        // Saving here lets DynamicStart resume this level after the play scene loads.
        PlayerPrefs.SetInt("StartLevel", LevelNum);
        SelectaLevel();
        if (StartPlayScene)
        {
            LoadGarage();
        }
        else
        {
            LevelTextM();
            UIManager.Instance.SetPanel("Loading");
        }
        
    }

    /// <summary>
    /// Records the scene the player is leaving from: 0 for "HomeStart" and 1 for the play scene.
    /// Any other scene keeps the previous SceneCount but still saves it.
    /// </summary>
    public void SceneChange()
    {
        if (SceneManager.GetActiveScene().name == "HomeStart")
        {
            SceneCount = 0;
        }
        else if (SceneManager.GetActiveScene().name == "Play(RCC)")
        {
            SceneCount = 1;
        }
        PlayerPrefs.SetInt("SceneCount", SceneCount);
    }

    /// <summary>
    /// Builds a two-digit level title from the zero-based index: LevelNum 0 gives "LEVEL 01" and 9
    /// gives "LEVEL 10". A negative index leaves the text unchanged, and free mode replaces the
    /// title with "FREE MODE".
    /// </summary>
    void LevelTextM()
    {
        TempInt = LevelNum + 1;
        if (LevelNum < 9 && LevelNum >= 0)
        {
            UIManager.Instance.LevelText.text = "LEVEL 0" + TempInt;
        }
        else if (LevelNum >= 9)
        {
            UIManager.Instance.LevelText.text = "LEVEL " + TempInt;
        }

        if (FreeModeOn)
        {
            UIManager.Instance.LevelText.text = "FREE MODE";
        }
    }

    void LevelLoading()
    {
        UIManager.Instance.SetPanel("Loading");
    }


    /// <summary>
    /// Resets time and, in the play scene, readies the bus at the level's spawn. Rotation is frozen
    /// while it is moved, drop and pick markers are spawned, mission state is cleared and the
    /// camera is reset. Two delayed calls finish the start: FreezeBus frees physics after 0.2
    /// seconds and FreezeLoad shows the game panel after 1 second. Invoke takes method names as
    /// strings, so renaming either method breaks these calls with no compile error.
    /// </summary>
    private void SelectaLevel()
    {
        TimeMode = false;
        Time.timeScale = 1;

        if (SceneManager.GetActiveScene().name == "Play(RCC)")
        {
            StartGame = true;

            VManager.GameStart();
            VManager.SelectVehicle(VManager.m_currentVehicleIdx);
            PlayerIns = VManager.vehicles[VManager.m_currentVehicleIdx].gameObject;
            if (!PlayerIns.activeInHierarchy)
            {
                PlayerIns.SetActive(true);
            }

            PlayerIns.GetComponent<Rigidbody>().freezeRotation = true;
            // Reads the saved flag rather than FreeModeOn; free mode always starts at spawn 0 and
            // spawns no markers.
            if (PlayerPrefs.GetInt("FreeModeOn") == 1)
            {
                PlayerIns.transform.position = SpawnPoint[0].transform.position;
                PlayerIns.transform.rotation = SpawnPoint[0].transform.rotation;
                // LastPosition is the respawn pose that ContinueHealth and LastPointUpdate return
                // the bus to.
                LastPosition.gameObject.transform.position = SpawnPoint[0].transform.position;
                LastPosition.gameObject.transform.rotation = SpawnPoint[0].transform.rotation;
            }
            else
            {
                PlayerIns.transform.position = SpawnPoint[LevelNum].transform.position;
                PlayerIns.transform.rotation = SpawnPoint[LevelNum].transform.rotation;
                LastPosition.gameObject.transform.position = SpawnPoint[LevelNum].transform.position;
                LastPosition.gameObject.transform.rotation = SpawnPoint[LevelNum].transform.rotation;
                DDropObject();
               
            }
        }

        // Runs in every scene but acts only in the play scene.
        resetLevelData();
        if (!FreeModeOn)
        {
            // Shows the waiting passengers at this level's stop.
            HidePassanger(true);
        }
        if (SceneManager.GetActiveScene().name == "Play(RCC)")
        {
            RCCCarCamera1.instance.enabled = true;
            RCCCarCamera1.instance.GameStart();
            UIManager.Instance.LevelBack.SetActive(false);
            RCCCamManager1.Instance.cameraChangeCount = 7;
            RCCCamManager1.Instance.ChangeCamera();
            Invoke("FreezeBus", 0.2f);
            Invoke("FreezeLoad", 1f);
        }
    }   
    /// <summary>
    /// Undoes the freeze that placement applied: it restores time if paused and lets the rigidbody
    /// move and rotate again.
    /// </summary>
    private void FreezeBus()
    {
        if (Time.timeScale == 0)
            Time.timeScale = 1;
        PlayerIns.GetComponent<Rigidbody>().isKinematic = false;
        PlayerIns.GetComponent<Rigidbody>().freezeRotation = false;
    }

    /// <summary>
    /// Shows the game panel after the loading panel has stayed up for a second.
    /// </summary>
    private void FreezeLoad()
    {
        UIManager.Instance.SetPanel("GamePanel");
    }

    /// <summary>
    /// Advances only while another level root exists, so with 20 levels index 19 stays put; the ad
    /// is shown either way.
    /// </summary>
    public void NextLevel()
    {
        if (LevelNum + 1 < Levels.Count)
        {
            SelectLevel(LevelNum + 1);
        }
        AdmobAds.showAds();
    }

    /// <summary>
    /// Steps back only when the target index is 1 or higher, so from level 1 it does nothing, and
    /// level 0 is reached only through SelectLevel.
    /// </summary>
    public void PrevLevel()
    {
        if (LevelNum - 1 >= 1)
        {
            SelectLevel(LevelNum - 1);
        }
    }

    /// <summary>
    /// Saves the current balance and refreshes the texts, for callers that have already changed
    /// GameCurrency.
    /// </summary>
    public void UpdateCurrency()
    {
        PlayerPrefs.SetFloat("Currency", GameCurrency);
        CurrencyTextUpdate();
    }

    /// <summary>
    /// Adds num to the balance, then saves it and refreshes the texts.
    /// </summary>
    public void UpdateCurrency(float num)
    {
        GameCurrency = GameCurrency + num;
        PlayerPrefs.SetFloat("Currency", GameCurrency);
        CurrencyTextUpdate();
    }

    /// <summary>
    /// Writes the same balance to every currency text that UIManager lists.
    /// </summary>
    void CurrencyTextUpdate()
    {
        foreach (Text coinText in UIManager.Instance.CurrencyText)
        {
            coinText.text = GameCurrency.ToString();
        }
    }

    /// <summary>
    /// Credits a reward and saves it through UpdateCurrency.
    /// </summary>
    public void FreeCash(float AddCash)
    {
        GameCurrency = GameCurrency + AddCash;
        UpdateCurrency();
    }

    public void GetCurrency()
    {
        if (PlayerPrefs.HasKey("Currency"))
        {
            GameCurrency = PlayerPrefs.GetFloat("Currency");

        }
        else
        {
            PlayerPrefs.SetFloat("Currency", GameCurrency);

        }
        CurrencyTextUpdate();
    }

    /// <summary>
    /// Escape opens the escape panel when menu panel 0 is showing, and toggles pause when play
    /// panel 5 is showing; other panels ignore it. T restarts from build scene 0 at any time.
    /// </summary>
    void Update()
    {
        if (CF2Input.GetKeyDown(KeyCode.Escape))
        {
            if (SceneManager.GetActiveScene().name != "Play(RCC)")
            {
                if (UIManager.Instance.PanelList[0].activeInHierarchy)
                {
                    UIManager.Instance.SetPanel("Escape");
                }
            }
            else
            {                
                    if (UIManager.Instance.PanelList[5].activeInHierarchy)
                    {
                        GamePause();
                    }                
            }
        }

        if (CF2Input.GetKeyDown(KeyCode.T))
        {
            Restart();
        }
        GameUpdate();
    }

    /// <summary>
    /// Refreshes speed, timer and speed text each frame. It disables the current vehicle controller
    /// while time is stopped and enables it otherwise, so that component's updates do not run
    /// during a pause.
    /// </summary>
    void GameUpdate()
    {
        speed = VManager.VehicleRef[VManager.m_currentVehicleIdx].speed;
        UIManager.Instance.GameUpdate();
        if (MissionActive)
        {
            UIManager.Instance.TimeCountDown.text = GTime.ReturnSecondsToMinutes();
        }
        UIManager.Instance.SpeedText.text = DoTelemetry();
        if (Time.timeScale == 0)
        {
            VManager.VehicleRef[VManager.m_currentVehicleIdx].enabled = false;
        }
        else
        {
            VManager.VehicleRef[VManager.m_currentVehicleIdx].enabled = true;
        }
        OptimizedCode();
    }

    /// <summary>
    /// Forces a full garbage collection on every 30th frame, such as frames 30, 60 and 90.
    /// </summary>
    public void OptimizedCode()
    {
        if (Time.frameCount % 30 == 0)
        {
            System.GC.Collect();
        }
    }

    float speedText;
    /// <summary>
    /// Formats the absolute speed right-aligned in five characters with one decimal, so -12.34
    /// becomes " 12.3"; reverse speed therefore reads as positive.
    /// </summary>
    private string DoTelemetry()
    {
        speedText = VManager.VehicleRef[VManager.m_currentVehicleIdx].speed;
        speedText = Mathf.Abs(speedText);
        VSpeed = string.Format("{0,5:0.0}", speedText);
        return VSpeed;
    }

    /// <summary>
    /// Shows the loading panel and reloads build scene 0, through the staged loader when
    /// LoadingActiveM3 is set.
    /// </summary>
    public void Restart()
    {
        UIManager.Instance.SetPanel("Loading");
        LevelTextM();
        if (LoadingActiveM3)
        {
            LoadButton3(0);
        }
        else
        {
            SceneManager.LoadSceneAsync(0);
        }
    }

    /// <summary>
    /// Loads the "Play(RCC)" scene, either staged through LoadSceneM3 or directly through
    /// LevelStart.
    /// </summary>
    public void LoadGarage()
    {
        LevelTextM();
        UIManager.Instance.SetPanel("Loading");
        if (LoadingActiveM3)
        {
            LoadButton3(1);
        }
        else
        {
            StartCoroutine(LevelStart());
        }
    }

    /// <summary>
    /// Loads the play scene and waits for it, logging the start and the end when DebugOn is set.
    /// </summary>
    IEnumerator LevelStart()
    {
        if (DebugOn)
        {
            Debug.Log("Loading start");
        }
        AsyncOperation async = Application.LoadLevelAsync("Play(RCC)");
        yield return async;
        if (DebugOn)
        {
            Debug.Log("Loading complete");
        }
    }

    public void GameExit()
    {
        Application.Quit();
    }

    /// <summary>
    /// Restarts the current attempt. GamePause toggles time, so a paused game resumes here. Mission
    /// state is then cleared, and either the level is rebuilt through SelectLevel or, in free mode,
    /// the bus returns to spawn 0 and is freed half a second later.
    /// </summary>
    public void Retry()
    {
        if (DebugOn)
        {
            Debug.Log("Changing Gear = " + VManager.VehicleRef[VManager.m_currentVehicleIdx].changingGear);
        }
        GamePause();
        resetLevelData();
        if (!FreeModeOn)
        {
            SelectLevel(LevelNum);
        }
        else
        {
            PlayerIns.GetComponent<Rigidbody>().freezeRotation = true;
            PlayerIns.transform.position = SpawnPoint[0].transform.position;
            PlayerIns.transform.rotation = SpawnPoint[0].transform.rotation;
            UIManager.Instance.SetPanel("GamePanel");
            Invoke("FreezeBus", 0.5f);
        }
        // Free mode starts at spawn 0 whatever level was saved, as SelectaLevel does.
        LastPosition.gameObject.transform.position = SpawnPoint[FreeModeOn ? 0 : LevelNum].transform.position;
        LastPosition.gameObject.transform.rotation = SpawnPoint[FreeModeOn ? 0 : LevelNum].transform.rotation;
        RCCCamManager1.Instance.cameraChangeCount = 7;
        RCCCamManager1.Instance.ChangeCamera();
    }

    /// <summary>
    /// Clears the timer and the mission flag and returns the bus to rest. Switching isKinematic on
    /// then off, together with the zeroed velocity at the end, drops motion carried over from
    /// before. Number is set to 1 so that SetGear flips it to 0 and shows First.
    /// </summary>
    void resetLevelData()
    {
        if (SceneManager.GetActiveScene().name == "Play(RCC)")
        {
            MissionActive = false;
            GTime.startCounter = false;
            GTime.startTime = false;
            GTime.failed = false;
            GTime.ResetTImer();
            UIManager.Instance.TimeCountDown.text = GTime.timerText;
            PlayerIns.GetComponent<Rigidbody>().isKinematic = true;
            PlayerIns.GetComponent<Rigidbody>().isKinematic = false;
            PlayerIns.GetComponent<ManagerOnTruck>().ResetCall();
            resetInput();
            LevelPassanger();
            CGear.Number = 1;
            SetGear();
            PlayerIns.GetComponent<Rigidbody>().velocity = Vector3.zero;
        }
    }

    /// <summary>
    /// Releases every on-screen driving button so none stays held after a restart or respawn; the
    /// boost button is optional. A gear change in progress is also cancelled, with reversing
    /// cleared.
    /// </summary>
    public void resetInput()
    {
        UIButtons.gasButton.GetComponent<RCCUIController>().pressing = false;
        UIButtons.brakeButton.GetComponent<RCCUIController>().pressing = false;
        UIButtons.handbrakeButton.GetComponent<RCCUIController>().pressing = false;
        UIButtons.rightButton.GetComponent<RCCUIController>().pressing = false;
        UIButtons.leftButton.GetComponent<RCCUIController>().pressing = false;
        if (UIButtons.boostButton)
        {
            UIButtons.boostButton.GetComponent<RCCUIController>().pressing = false;
        }
        if (VManager.VehicleRef[VManager.m_currentVehicleIdx].changingGear == true)
        {
            VManager.VehicleRef[VManager.m_currentVehicleIdx].reversing = false;
            VManager.VehicleRef[VManager.m_currentVehicleIdx].changingGear = false;
        }
    }

    /// <summary>
    /// Hides every active stop passenger object; HidePassanger later shows the one for the current
    /// level.
    /// </summary>
    void LevelPassanger()
    {
        foreach (GameObject passanger in StopPassanger)
        {
            if (passanger.activeInHierarchy)
            {
                passanger.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Revives the player after a fail. Health at or below 0 is set to half of MaxHP; otherwise an
    /// empty comfort bar is refilled to half of MaxComfort, so each call restores only one of the
    /// two. The bus then returns to LastPosition with no velocity, and FreezeBus runs half a second
    /// later.
    /// </summary>
    public void ContinueHealth()
    {
        TimeMode = false;
        Time.timeScale = 1;
        if (!MissionActive)
        {
            MissionActive = true;
        }
        if (PlayerIns.GetComponent<ManagerOnTruck>().healthPoint <= 0)
        {
            PlayerIns.GetComponent<ManagerOnTruck>().healthPoint = PlayerIns.GetComponent<ManagerOnTruck>().MaxHP / 2;
        }
        else if (PlayerIns.GetComponent<ManagerOnTruck>().ComfortBar <= 0)
        {
            PlayerIns.GetComponent<ManagerOnTruck>().ComfortBar = PlayerIns.GetComponent<ManagerOnTruck>().MaxComfort / 2;
        }

        UIManager.Instance.ComfortBar.value = PlayerIns.GetComponent<ManagerOnTruck>().ComfortBar;

        resetInput();

        PlayerIns.transform.position = LastPosition.gameObject.transform.position;
        PlayerIns.transform.rotation = LastPosition.gameObject.transform.rotation;
        PlayerIns.GetComponent<Rigidbody>().velocity = Vector3.zero;
        Invoke("FreezeBus", 0.5f);
        UIManager.Instance.SetPanel("GamePanel");
    }

    /// <summary>
    /// Extends a timed-out mission by ADDTime minutes, 1 by default, and restarts both the counter
    /// and the time scale.
    /// </summary>
    public void ContinueTime()
    {
        UIManager.Instance.SetPanel("GamePanel");
        GTime.minutes = GTime.minutes + ADDTime;
        GTime.failed = false;
        GTime.startCounter = true;
        TimeMode = false;
        Time.timeScale = 1;
        if (!MissionActive)
        {
            MissionActive = true;
        }
    }

    /// <summary>
    /// Toggles between paused (timeScale 0, TimeMode true) and running, then shows the pause panel
    /// or the game panel to match.
    /// </summary>
    public void GamePause()
    {
        if (Time.timeScale == 0)
        {
            TimeMode = false;
            Time.timeScale = 1;
        }
        else
        {
            TimeMode = true;
            Time.timeScale = 0;
        }
        SetGameMode();
    }

    void SetGameMode()
    {
        if (TimeMode)
        {
            UIManager.Instance.SetPanel("Pause");
        }
        else
        {
            UIManager.Instance.SetPanel("GamePanel");
        }
    }

    public void MoreGames(string AppLink)
    {
        Application.OpenURL(AppLink);
    }

    /// <summary>
    /// Clears the previous level's markers first, then places the drop and pick markers at the
    /// points of mission LevelNum in group 0; the saved free mode flag skips the spawning.
    /// </summary>
    void DDropObject()
    {
        RemoveObject();
        if (PlayerPrefs.GetInt("FreeModeOn") == 0)
        {
            SpawnObject(DropPrefeb, GMissionLevels[0].MissionIndex[LevelNum].DropPoint.transform);
            SpawnObject(PickPrefeb, GMissionLevels[0].MissionIndex[LevelNum].PickUpPoint.transform);
        }
    }
    /// <summary>
    /// Spawns at the current level's spawn point.
    /// </summary>
    void SpawnObject(GameObject Obj)
    {
        SpawnObject(Obj, SpawnPoint[LevelNum].transform);
    }

    /// <summary>
    /// Each spawned copy is tracked in UsedList so RemoveObject can destroy it later.
    /// </summary>
    public void SpawnObject(GameObject Obj, Transform TargetTransform)
    {
        GameObject Spawned = Instantiate(Obj, TargetTransform.position, TargetTransform.rotation);
        UsedList.Add(Spawned);
    }

    /// <summary>
    /// Destroys every tracked copy and empties the list; an empty list is left as it is.
    /// </summary>
    public void RemoveObject()
    {
        if (UsedList.Count > 0)
        {
            for (int i = 0; i < UsedList.Count; i++)
            {
                Destroy(UsedList[i]);
            }
            UsedList.Clear();
        }
    }

    /// <summary>
    /// Starts the timed part of a mission: the timer is loaded from the mission's Timers value and
    /// started, the bus spawns its passengers, and the stop passengers are hidden. AutoDoor buses
    /// get the door panel, others the pick panel.
    /// </summary>
    public void MissionStart()
    {
        MissionActive = true;
        // Uses group LevelType, while DDropObject reads group 0.
        GTime.ConvertSecondsToMinutes(GMissionLevels[LevelType].MissionIndex[LevelNum].Timers);
        GTime.startCounter = true;
        GTime.startTime = true;
        PlayerIns.GetComponent<ManagerOnTruck>().SpawnPassanger();
        if (PlayerIns.GetComponent<ManagerOnTruck>().AutoDoor)
        {
            UIManager.Instance.SetPanel("DoorOpen");
        }
        else
        {
            UIManager.Instance.SetPanel("Pick");
        }
        HidePassanger(false);
    }

    /// <summary>
    /// Stops the timer and the mission, opens the door panel (setting DoorOn) or the pick panel,
    /// and unlocks the next level through LevelSave(false).
    /// </summary>
    public void MissionEnd()
    {
        MissionActive = false;
        GTime.startCounter = false;
        GTime.startTime = false;
        if (PlayerIns.GetComponent<ManagerOnTruck>().AutoDoor)
        {
            UIManager.Instance.SetPanel("DoorOpen");
            instance.PlayerIns.GetComponent<ManagerOnTruck>().DoorOn = true;
        }
        else
        {
            UIManager.Instance.SetPanel("Pick");
        }
        if (DebugOn)
        {
            Debug.Log("Mission End - Current Level = " + LevelNum);
        }
        LevelSave(false);
    }

    public void DoubleReward()
    {
        // Adds the already credited payout once more, so the player gets twice it in all, e.g. 400
        // credited then 400 added; TotalCash then holds the doubled total.
        GameCurrency = GameCurrency + TotalCash;
        TotalCash = TotalCash * 2;
        UIManager.Instance.TotalCash.text = UIManager.Instance.TotalCash.text + " X 2";
        UpdateCurrency();
        UIManager.Instance.IAPButtonsObject[16].GetComponent<Button>().interactable = false;
    }

    /// <summary>
    /// Computes and credits the level payout. The bonuses are computed first because GetLevelData
    /// and TotalCash both use them: CashPoints 300, HealthBonus 60 and TimeBonus 25 give 385. The
    /// double button is re-enabled each time, and a saved double-reward or full-unlock flag applies
    /// DoubleReward at once, which disables the button again.
    /// </summary>
    public void LevelCompleteData()
    {
        UIManager.Instance.TimeCountDown.text = "00 : 00";
        UIManager.Instance.SetPanel("Complete");
        HealthBonusM();
        TimeBonusM();
        UIManager.Instance.GetLevelData(GMissionLevels[LevelType].MissionIndex[LevelNum].Distance, GTime.timerText, GMissionLevels[LevelType].MissionIndex[LevelNum].ExpPoints, GMissionLevels[LevelType].MissionIndex[LevelNum].CashPoints, TimeBonus, HealthBonus, GMissionLevels[LevelType].MissionIndex[LevelNum].Passenger);
        UIManager.Instance.TimeTaken.text = GTime.ReturnSecondsToMinutes();
        TotalCash = GMissionLevels[LevelType].MissionIndex[LevelNum].CashPoints + HealthBonus + TimeBonus;
        GameCurrency = GameCurrency + TotalCash;
        UIManager.Instance.TotalCash.text = TotalCash.ToString();
        UpdateCurrency();
        UIManager.Instance.IAPButtonsObject[16].GetComponent<Button>().interactable = true;
        if(PlayerPrefs.GetInt("2xReward") == 1 || PlayerPrefs.GetInt("FullUnlock") == 1)
        {
            DoubleReward();
        }
    }

    /// <summary>
    /// Turns remaining health into a bonus: the ratio of health to MaxHP times 100, capped by bus
    /// tier. Buses 0 to 2 cap it at 100, buses 3 and 4 cap it at 200 and then double it, and bus 5
    /// caps it at 300 and then triples it. A 0.6 ratio gives 60, which bus 3 turns into 120 and bus
    /// 5 into 180. Bus indices above 5 keep the plain percentage.
    /// </summary>
    public void HealthBonusM()
    {
        HealthBonus = (PlayerIns.GetComponent<ManagerOnTruck>().healthPoint / PlayerIns.GetComponent<ManagerOnTruck>().MaxHP) * 100;
        if (DebugOn)
        {
            print("Vehicle num = " + VManager.m_currentVehicleIdx);
        }
        if (VManager.m_currentVehicleIdx <= 2)
        {
            if(HealthBonus < 100)
            {
                HealthBonus = HealthBonus;
            }
            else if(HealthBonus < 0)
            {
                HealthBonus = 0;
            }
            else
            {
                HealthBonus = 100;
            }
        }
        else if (VManager.m_currentVehicleIdx < 5 && VManager.m_currentVehicleIdx > 2)
        {
            if (HealthBonus < 200)
            {
                HealthBonus = HealthBonus;
            }
            else if (HealthBonus < 0)
            {
                HealthBonus = 0;
            }
            else
            {
                HealthBonus = 200;
            }
            HealthBonus = HealthBonus * 2;
        }
        else if(VManager.m_currentVehicleIdx == 5)
        {
            if (HealthBonus < 300)
            {
                HealthBonus = HealthBonus;
            }
            else if (HealthBonus < 0)
            {
                HealthBonus = 0;
            }
            else
            {
                HealthBonus = 300;
            }
            HealthBonus = HealthBonus * 3;
        }
    }
    /// <summary>
    /// Thresholds for TimeBonusM, kept as fields between calls.
    /// </summary>
    float timeLimit, percentTime1, percentTime2, percentTime3;
    /// <summary>
    /// Pays more for finishing faster, measured against the mission's Timers value split at 35, 70
    /// and 100 percent. With a limit of 120 the cuts are 42, 84 and 120. By bus tier (0 to 2, 3 and
    /// 4, 5 and up), a time of 40 pays 25, 35 or 50, a time of 60 pays 10, 20 or 35, and a time of
    /// 100 pays 5, 10 or 15. A time of 0 or one above the limit pays nothing.
    /// </summary>
    public void TimeBonusM()
    {
        timeLimit = GMissionLevels[LevelType].MissionIndex[LevelNum].Timers;
        percentTime1 = (timeLimit * 35) / 100;
        percentTime2 = (timeLimit * 70) / 100;
        percentTime3 = (timeLimit * 100) / 100;

        if (GTime._thetimetaken <= percentTime1 && GTime._thetimetaken > 0f)
        {
            if (VManager.m_currentVehicleIdx >= 0 && VManager.m_currentVehicleIdx < 3)
            {
                TimeBonus = 25f;
            }
            else if (VManager.m_currentVehicleIdx >= 3 && VManager.m_currentVehicleIdx < 5)
            {
                TimeBonus = 35f;
            }
            else if (VManager.m_currentVehicleIdx >= 5)
            {
                TimeBonus = 50f;
            }

        }
        else if (GTime._thetimetaken <= percentTime2 && GTime._thetimetaken > percentTime1)
        {
            if (VManager.m_currentVehicleIdx >= 0 && VManager.m_currentVehicleIdx < 3)
            {
                TimeBonus = 10f;
            }
            else if (VManager.m_currentVehicleIdx >= 3 && VManager.m_currentVehicleIdx < 5)
            {
                TimeBonus = 20f;
            }
            else if(VManager.m_currentVehicleIdx >= 5)
            {
                TimeBonus = 35f;
            }
        }
        else if (GTime._thetimetaken <= percentTime3 && GTime._thetimetaken > percentTime2)
        {
            if (VManager.m_currentVehicleIdx >= 0 && VManager.m_currentVehicleIdx < 3)
            {
                TimeBonus = 5f;
            }
            else if (VManager.m_currentVehicleIdx >= 3 && VManager.m_currentVehicleIdx < 5)
            {
                TimeBonus = 10f;
            }
            else if(VManager.m_currentVehicleIdx >= 5)
            {
                TimeBonus = 15f;
            }
        }
        else
        {
            TimeBonus = 0f;
        }
    }

    /// <summary>
    /// Follows the passenger view: while it is shown, the passenger camera is used and the bus is
    /// made kinematic so it cannot move.
    /// </summary>
    public void PassangerCamera()
    {
        if (PlayerIns.GetComponent<ManagerOnTruck>().PassangerView.activeInHierarchy)
        {
            RCCCamManager1.Instance.PassangerCamera(true);
            PlayerIns.GetComponent<Rigidbody>().isKinematic = true;
        }
        else
        {
            RCCCamManager1.Instance.PassangerCamera(false);
            PlayerIns.GetComponent<Rigidbody>().isKinematic = false;
        }
    }

    /// <summary>
    /// Door button handler. Opening the door boards passengers. Closing it during a mission returns
    /// to the game panel and camera, while closing it outside a mission drops passengers instead.
    /// Buses without AutoDoor then hide the passenger view after 1.5 seconds.
    /// </summary>
    public void PassangerBoardOn()
    {
        if (PlayerIns)
        {
            if (!PlayerIns.GetComponent<ManagerOnTruck>().DoorOn)
            {
                PlayerIns.GetComponent<ManagerOnTruck>().DoorOn = true;
                PlayerIns.GetComponent<ManagerOnTruck>().BoardPassangerOn();
            }
            else
            {
                PlayerIns.GetComponent<ManagerOnTruck>().DoorOn = false;
                if (MissionActive)
                {
                    UIManager.Instance.SetPanel("GamePanel");
                    instance.PassangerCamera();
                }
                else
                {
                    PlayerIns.GetComponent<ManagerOnTruck>().DropPassangerOn();
                }
                if (!instance.PlayerIns.GetComponent<ManagerOnTruck>().AutoDoor)
                {
                    Invoke("PickCamDeley", 1.5f);
                }
            }
        }
    }

    /// <summary>
    /// Called by name through Invoke from PassangerBoardOn; it hides the passenger view and lets
    /// PassangerCamera switch back and free the bus.
    /// </summary>
    void PickCamDeley()
    {
        instance.PlayerIns.GetComponent<ManagerOnTruck>().PassangerView.SetActive(false);
        instance.PassangerCamera();
    }

    /// <summary>
    /// Shows or hides the passenger group at this level's stop; StopPassanger needs an entry for
    /// each level.
    /// </summary>
    void HidePassanger(bool TurnOn)
    {
        if (TurnOn)
            StopPassanger[LevelNum].SetActive(true);
        else
            StopPassanger[LevelNum].SetActive(false);
    }

    /// <summary>
    /// For levels 1 through 20 it turns off passenger spawning on the bus; level 0 and any other
    /// index leave SpawnActive as it was.
    /// </summary>
    void PassangerActive()
    {
        switch (LevelNum)
        {
            case 1: PassangerActive(false);
                break;
            case 2: PassangerActive(false);
                break;
            case 3: PassangerActive(false);
                break;
            case 4: PassangerActive(false);
                break;
            case 5: PassangerActive(false);
                break;
            case 6: PassangerActive(false);
                break;
            case 7: PassangerActive(false);
                break;
            case 8: PassangerActive(false);
                break;
            case 9: PassangerActive(false);
                break;
            case 10: PassangerActive(false);
                break;
            case 11: PassangerActive(false);
                break;
            case 12: PassangerActive(false);
                break;
            case 13: PassangerActive(false);
                break;
            case 14: PassangerActive(false);
                break;
            case 15: PassangerActive(false);
                break;
            case 16: PassangerActive(false);
                break;
            case 17: PassangerActive(false);
                break;
            case 18: PassangerActive(false);
                break;
            case 19: PassangerActive(false);
                break;
            case 20: PassangerActive(false);
                break;
            default: break;
        }
    }

    void PassangerActive(bool Active)
    {
        PlayerIns.GetComponent<ManagerOnTruck>().SpawnActive = Active;
    }

    /// <summary>
    /// Flips CGear between 0 and 1 and swaps which gear object shows: leaving 0 shows Second, and
    /// leaving 1 shows First.
    /// </summary>
    public void SetGear()
    {
        if (CGear.Number == 0)
        {
            CGear.Number = 1;
            CGear.First.SetActive(false);
            CGear.Second.SetActive(true);
        }
        else
        {
            CGear.Number = 0;
            CGear.First.SetActive(true);
            CGear.Second.SetActive(false);
        }
    }

    /// <summary>
    /// The horn plays only while sound is on.
    /// </summary>
    public void PlayHorn()
    {
        if (Sound)
        {
            PlayerIns.GetComponent<ManagerOnTruck>().PlayHorn();
        }
    }

    /// <summary>
    /// Saves the sound choice and updates its UI. The audio listener is paused only in the play
    /// scene; in menus audio always keeps running.
    /// </summary>
    public void SoundTurn(bool sound)
    {
        Sound = sound;
        if (Sound)
        {
            PlayerPrefs.SetInt("SoundPref", 1);
        }
        else
        {
            PlayerPrefs.SetInt("SoundPref", 0);
        }
        UIManager.Instance.SetSound();
        if (SceneManager.GetActiveScene().name == "Play(RCC)")
        {
            if (Sound)
            {
                AudioListener.pause = false;
            }
            else
            {
                AudioListener.pause = true;
            }
        }
        else
        {
            AudioListener.pause = false;
        }
    }

    /// <summary>
    /// Stores the music choice and updates the UI; unlike SoundTurn, it writes nothing to
    /// PlayerPrefs.
    /// </summary>
    public void MusicTurn(bool music)
    {
        Music = music;
        UIManager.Instance.SetMusic();
    }

    /// <summary>
    /// Respawns the bus at LastPosition. The mission stays active, inputs are released, and the bus
    /// is held kinematic until FreezeBus frees it half a second later. GamePause toggles, so the
    /// resulting time scale depends on whether the game was paused beforehand.
    /// </summary>
    public void LastPointUpdate()
    {
        GamePause();
        resetInput();
        MissionActive = true;
        PlayerIns.transform.position = LastPosition.gameObject.transform.position;
        PlayerIns.transform.rotation = LastPosition.gameObject.transform.rotation;
        PlayerIns.GetComponent<Rigidbody>().velocity = Vector3.zero;
        PlayerIns.GetComponent<Rigidbody>().isKinematic = true;
        Invoke("FreezeBus", 0.5f);
        UIManager.Instance.SetPanel("GamePanel");
    }

    /// <summary>
    /// Full refresh of the level locks at start; level 0 is opened after the loop, so its saved
    /// state cannot keep it locked.
    /// </summary>
    public void LevelSave()
    {
        LevelSave(true);
        CheckLevel(true, 0);
    }

    /// <summary>
    /// True walks every mission index of the current group and refreshes its lock. False unlocks
    /// the level after the current one; finishing LevelNum 2 saves "Level3" as 1.
    /// UIManager.LevelLock therefore needs an entry for LevelNum + 1.
    /// </summary>
    public void LevelSave(bool Check)
    {

        if (Check)
        {
            TempInt = 0;
            while (TempInt < GMissionLevels[LevelType].MissionIndex.Length)
            {
                LevelSave(TempInt);
                TempInt++;
            }
        }
        else
        {
            TempInt = LevelNum + 1;
            prefKey = "Level" + TempInt;
            PlayerPrefs.SetInt(prefKey, 1);
            LevelSave(TempInt);
            if (DebugOn)
            {
                Debug.Log("Mission End - Current Level = " + TempInt);
            }
        }
    }

    /// <summary>
    /// Refreshes one lock from its "Level" key, creating the key as locked the first time. A bulk
    /// level unlock then opens the level whatever the key says.
    /// </summary>
    void LevelSave(int num)
    {
        prefKey = string.Empty;
        prefKey = "Level" + num;

        if (DebugOn)
        {
            Debug.Log("Check Level = " + prefKey);
        }

        if (!PlayerPrefs.HasKey(prefKey))
        {
            PlayerPrefs.SetInt(prefKey, 0);
            CheckLevel(false, num);
        }
        else
        {
            if (PlayerPrefs.GetInt(prefKey) == 1)
            {
                CheckLevel(true, num);
            }
            else
            {
                CheckLevel(false, num);
            }
        }


        if (PlayerPrefs.GetInt("UnlockAllLevel") == 1 || PlayerPrefs.GetInt("FullUnlock") == 1)
        {
            CheckLevel(true, num);
        }
    }

    /// <summary>
    /// Hides or shows the lock icon and passes the state on to UIManager.
    /// </summary>
    void CheckLevel(bool Active, int num)
    {
        if (Active)
        {
            UIManager.Instance.LevelLock[num].SetActive(false);
        }
        else
        {
            UIManager.Instance.LevelLock[num].SetActive(true);
        }
        UIManager.Instance.LevelunLock(num, Active);
    }

    /// <summary>
    /// Saves the bulk level unlock flag and refreshes every lock at once.
    /// </summary>
    public void LevelAllUnlock()
    {
        PlayerPrefs.SetInt("UnlockAllLevel", 1);
        LevelSave(true);
    }

    /// <summary>
    /// Reflects saved purchase flags in the store buttons. Outside the play scene it works on
    /// buttons 0 to 9, where FullUnlock counts for every flag except RemoveAds. There it also
    /// reopens all levels when they are unlocked and refreshes the garage for the current bus. In
    /// the play scene it works on buttons 9 to 15 instead. The indices must match the order of
    /// UIManager.IAPButtonsObject.
    /// </summary>
    public void IAPBuyCheck()
    {
        if (SceneManager.GetActiveScene().name != "Play(RCC)")
        {
            if (PlayerPrefs.GetInt("RemoveAds") == 1)
            {
                UIManager.Instance.IAPButtonsObject[4].GetComponent<Button>().enabled = false;
                UIManager.Instance.IAPButtonsObject[5].GetComponent<Button>().interactable = false;
            }
            else
            {
                UIManager.Instance.IAPButtonsObject[4].GetComponent<Button>().enabled = true;
                UIManager.Instance.IAPButtonsObject[5].GetComponent<Button>().interactable = true;
            }

            if (PlayerPrefs.GetInt("FullUnlock") == 1)
            {
                UIManager.Instance.IAPButtonsObject[8].GetComponent<Button>().enabled = false;
                UIManager.Instance.IAPButtonsObject[9].GetComponent<Button>().interactable = false;
            }
            else
            {
                UIManager.Instance.IAPButtonsObject[8].GetComponent<Button>().enabled = true;
                UIManager.Instance.IAPButtonsObject[9].GetComponent<Button>().interactable = true;
            }

            if (PlayerPrefs.GetInt("2xReward") == 1 || PlayerPrefs.GetInt("FullUnlock") == 1)
            {
                UIManager.Instance.IAPButtonsObject[6].GetComponent<Button>().enabled = false;
                UIManager.Instance.IAPButtonsObject[7].GetComponent<Button>().interactable = false;
            }
            else
            {
                UIManager.Instance.IAPButtonsObject[6].GetComponent<Button>().enabled = true;
                UIManager.Instance.IAPButtonsObject[7].GetComponent<Button>().interactable = true;
            }

            if (PlayerPrefs.GetInt("UnlockSpacial") == 1 || PlayerPrefs.GetInt("FullUnlock") == 1)
            {
                UIManager.Instance.IAPButtonsObject[0].SetActive(false);
            }
            else
            {
                UIManager.Instance.IAPButtonsObject[0].SetActive(true);
            }

            if (PlayerPrefs.GetInt("UnlockAllBus") == 1 || PlayerPrefs.GetInt("FullUnlock") == 1)
            {
                UIManager.Instance.IAPButtonsObject[3].SetActive(false);
                UIManager.Instance.IAPButtonsObject[3].GetComponent<Image>().enabled = false;
                UIManager.Instance.IAPButtonsObject[3].GetComponent<Button>().enabled = false;
            }
            else
            {
                UIManager.Instance.IAPButtonsObject[3].SetActive(true);
                UIManager.Instance.IAPButtonsObject[3].GetComponent<Image>().enabled = true;
                UIManager.Instance.IAPButtonsObject[3].GetComponent<Button>().enabled = true;
            }

            if (PlayerPrefs.GetInt("UnlockAllLevel") == 1 || PlayerPrefs.GetInt("FullUnlock") == 1)
            {
                UIManager.Instance.IAPButtonsObject[2].SetActive(false);
                UIManager.Instance.IAPButtonsObject[1].SetActive(false);
                LevelSave(true);
            }
            else
            {
                UIManager.Instance.IAPButtonsObject[2].SetActive(true);
                UIManager.Instance.IAPButtonsObject[1].SetActive(true);
            }
            SelectBus(VManager.m_currentVehicleIdx);
        }

        if (SceneManager.GetActiveScene().name == "Play(RCC)")
        {
            if (PlayerPrefs.GetInt("UnlockAllLevel") == 1 || PlayerPrefs.GetInt("FullUnlock") == 1)
            {
                UIManager.Instance.IAPButtonsObject[9].SetActive(false);
                LevelSave(true);
                UIManager.Instance.IAPButtonsObject[15].GetComponent<Button>().interactable = false;
            }
            else
            {
                UIManager.Instance.IAPButtonsObject[9].SetActive(true);
                UIManager.Instance.IAPButtonsObject[15].GetComponent<Button>().interactable = true;
            }

            if (PlayerPrefs.GetInt("UnlockAllBus") == 1 || PlayerPrefs.GetInt("FullUnlock") == 1)
            {
                UIManager.Instance.IAPButtonsObject[10].GetComponent<Button>().interactable = false;
                UIManager.Instance.IAPButtonsObject[11].GetComponent<Button>().interactable = false;
                UIManager.Instance.IAPButtonsObject[12].GetComponent<Button>().interactable = false;
                UIManager.Instance.IAPButtonsObject[13].GetComponent<Button>().interactable = false;
                UIManager.Instance.IAPButtonsObject[14].GetComponent<Button>().interactable = false;

            }
            else
            {
                UIManager.Instance.IAPButtonsObject[10].GetComponent<Button>().interactable = true;
                UIManager.Instance.IAPButtonsObject[11].GetComponent<Button>().interactable = true;
                UIManager.Instance.IAPButtonsObject[12].GetComponent<Button>().interactable = true;
                UIManager.Instance.IAPButtonsObject[13].GetComponent<Button>().interactable = true;
                UIManager.Instance.IAPButtonsObject[14].GetComponent<Button>().interactable = true;
            }
        }
    }

    /// <summary>
    /// Stores the target for LoadSceneM3: 1 means the play scene, 0 means build scene 0.
    /// </summary>
    void LoadButton3(int num)
    {
        scenenum = num;
        StartCoroutine(LoadSceneM3());
    }

    /// <summary>
    /// Loads the target scene in the background with activation held, showing progress each frame.
    /// Unity stops progress at 0.9 while activation is held, so the scene is activated at that
    /// point, either at once or after a space key press when LoadWaitKey is set.
    /// </summary>
    IEnumerator LoadSceneM3()
    {
        // Waits one frame so the loading panel can appear before loading begins.
        yield return null;
        if (scenenum == 1)
        {
            asyncOperation = SceneManager.LoadSceneAsync("Play(RCC)");
        }
        else if (scenenum == 0)
        {
            asyncOperation = SceneManager.LoadSceneAsync(0);
        }
        asyncOperation.allowSceneActivation = false;
        if (DebugOn)
        {
            Debug.Log("Pro :" + asyncOperation.progress);
        }
        while (!asyncOperation.isDone)
        {
            if (LoadWaitKey)
            {
                UIManager.Instance.m_Text.text = "Loading progress: " + (asyncOperation.progress * 100).ToString("f0") + "%";
            }
            else
            {
                UIManager.Instance.m_Text.text = (asyncOperation.progress * 100).ToString("f0") + "%";
            }

            // Check if the load has finished
            if (asyncOperation.progress >= 0.9f)
            {
                if (LoadWaitKey)
                {
                    UIManager.Instance.m_Text.text = "Press the space bar to continue";
                    //Wait to you press the space key to activate the Scene
                    if (Input.GetKeyDown(KeyCode.Space))

                        //Activate the Scene
                        asyncOperation.allowSceneActivation = true;
                }
                else
                {
                    UIManager.Instance.m_Text.text = "99%";
                    asyncOperation.allowSceneActivation = true;
                }
            }
            yield return null;
        }
    }
}

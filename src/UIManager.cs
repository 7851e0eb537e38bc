/*
 * Holds the canvas's panels, texts, buttons and bars, and switches what shows: one panel of
 * PanelList at a time, the free-mode objects by the FreeModeOn pref, the sound and music toggles
 * by MissionManager's flags, and level buttons by unlock state. Awake stores this object in
 * Instance. Several methods read MissionManager.instance, so the scene must have one.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIManager : MonoBehaviour {

    public static UIManager Instance;

    [Header("Panels")]
    public List<GameObject> PanelList;
    public GameObject StartPanel;
    public GameObject LevelBack;
    public Text LevelText, m_Text;

    [Header("Game Panel")]
    public Text TimeCountDown;
    public Text SpeedText;
    public Slider ComfortBar;

    [Header("Level Complete")]
    public Text TotalCash, TimeTaken;
    // Distance, time, XP, cash, time bonus, health bonus and passengers, in GetLevelData's order.
    public Text[] LevelDataText;

    [Header("Garage")]
    public Text VehiclePriceText, VehiclePriceText1, VehicleShopText;
    public List<Text> CurrencyText;
    public Transform PowerBar, TorqueBar, GripBar, SuspensionBar;
    public int[] IAPActiveNum;
    public GameObject[] IAPButton;
    public GameObject[] IAPButtonsObject;
    public GameObject GarageNext, GarageBuy;
    public GameObject EarnPrompt;

    [Header("Levels and Options")]
    public GameObject[] LevelLock;
    public Button[] LevelButtons;
    public ToggleOption SoundToggle, MusicToggle;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Every listed panel except the given one is turned off. The given panel is turned on even
    /// when it is not in the list, and a null panel throws only after the others are already off.
    /// </summary>
    public void SetPanel(GameObject panel)
    {
        foreach (GameObject other in PanelList)
        {
            other.SetActive(other == panel);
        }
        panel.SetActive(true);
    }

    public void SetPanel(string panelName)
    {
        // An unknown name makes Find return null.
        SetPanel(PanelList.Find(panel => panel.name == panelName));
    }

    public void FreeModeChange()
    {
        foreach (GameObject hide in MissionManager.instance.FreeModeHideObject)
        {
            // Only the value 1 hides these objects; any other value shows them.
            hide.SetActive(PlayerPrefs.GetInt("FreeModeOn") != 1);
        }
    }

    public void GarageHideObject()
    {
        // The two store buttons are hidden only while GarageNext is showing.
        if (GarageNext.activeSelf)
        {
            IAPButton[0].SetActive(false);
            IAPButton[1].SetActive(false);
        }
    }

    public void EarnPromptState(bool state)
    {
        EarnPrompt.SetActive(state);
    }

    public void GameUpdate()
    {
        if (MissionManager.instance.MissionActive)
        {
            // The bar takes the comfort of the bus in PlayerIns, and only while a mission is
            // active.
            ComfortBar.value = MissionManager.instance.PlayerIns.GetComponent<ManagerOnTruck>().ComfortBar;
        }
    }

    public void GetLevelData(float distance, string time, int exp, float cash, float timeBonus, float healthBonus, int passengers)
    {
        // Each value becomes its text through ToString, so floats follow the current culture (1.5
        // may show as "1,5").
        object[] data = { distance, time, exp, cash, timeBonus, healthBonus, passengers };
        for (int i = 0; i < data.Length; i++)
        {
            LevelDataText[i].text = data[i].ToString();
        }
    }

    public void SetSound()
    {
        SetToggle(SoundToggle, MissionManager.instance.Sound);
    }

    public void SetMusic()
    {
        SetToggle(MusicToggle, MissionManager.instance.Music);
        // Music off mutes BGSound. The pref is saved as 1 or 0.
        MissionManager.instance.BGSound.mute = !MissionManager.instance.Music;
        PlayerPrefs.SetInt("MusicPref", MissionManager.instance.Music ? 1 : 0);
    }

    void SetToggle(ToggleOption toggle, bool on)
    {
        // On gives Number 0 and shows First; off gives 1 and shows Second.
        toggle.Number = on ? 0 : 1;
        toggle.First.SetActive(on);
        toggle.Second.SetActive(!on);
    }

    public void LevelunLock(int num, bool unlocked)
    {
        // num is zero-based: LevelunLock(0, true) enables Level1.
        LevelButtons[num].interactable = unlocked;
    }
}

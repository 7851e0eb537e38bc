/*
 * Holds one bus's health, comfort, door flags and two passenger objects. Spawning, boarding and
 * dropping switch those objects; boarding and dropping also turn on MissionManager.instance's
 * passenger camera, and dropping then reports the level's completion data.
 */
using UnityEngine;

// Sits on each bus: its health and comfort, its door and the passengers it carries.
public class ManagerOnTruck : MonoBehaviour {

    public float healthPoint = 100f, MaxHP = 100f;
    public float ComfortBar = 100f, MaxComfort = 100f;
    public bool AutoDoor, DoorOn, SpawnActive = true;
    public GameObject PassangerView;
    public GameObject Passangers;
    public AudioSource Horn;

    public void ResetCall()
    {
        healthPoint = MaxHP;
        ComfortBar = MaxComfort;
        DoorOn = false;
        // PassangerView and Passangers must both be set, as SceneBuilder's Bus does.
        PassangerView.SetActive(false);
        Passangers.SetActive(false);
    }

    public void SpawnPassanger()
    {
        // With SpawnActive false, spawning does nothing.
        if (SpawnActive)
        {
            Passangers.SetActive(true);
        }
    }

    public void BoardPassangerOn()
    {
        PassangerView.SetActive(true);
        MissionManager.instance.PassangerCamera();
    }

    public void DropPassangerOn()
    {
        Passangers.SetActive(false);
        PassangerView.SetActive(true);
        MissionManager.instance.PassangerCamera();
        MissionManager.instance.LevelCompleteData();
    }

    public void PlayHorn()
    {
        Horn.Play();
    }
}

/*
 * Holds the bus objects and their controllers by shared index. GameStart turns every bus off, and
 * SelectVehicle turns one on and records its index as the current vehicle.
 */
using UnityEngine;

public class VehicleManager : MonoBehaviour {

    public int m_currentVehicleIdx;
    public GameObject[] vehicles;
    public RCCCarController[] VehicleRef;

    public void GameStart()
    {
        foreach (GameObject vehicle in vehicles)
        {
            vehicle.SetActive(false);
        }
    }

    public void SelectVehicle(int num)
    {
        m_currentVehicleIdx = num;
        vehicles[num].SetActive(true);
    }
}

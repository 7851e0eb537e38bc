/*
 * Carries each level's mission data, with one MissionData per level: pickup and drop points, time
 * limit, distance, XP, cash and passenger count.
 */
using UnityEngine;
using System;

[Serializable]
public class GameLevels {

    public MissionData[] MissionIndex;

    [Serializable]
    public class MissionData
    {
        public GameObject PickUpPoint, DropPoint;
        // The level's time limit in seconds.
        public float Timers;
        public float Distance;
        public int ExpPoints;
        public float CashPoints;
        public int Passenger;
    }
}

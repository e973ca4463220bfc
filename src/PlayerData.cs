/*
 * Serializable save model that DataManager writes with JsonUtility: earnings, the highest unlocked
 * level, and per-vehicle state whose engine values GameManager copies into the car controller.
 * Each Engine upgrade method adds the given amount to one value.
 */
using System;

[Serializable]
public class PlayerData {
    public float totalEarning;
    public VehicleData[] vehiclesData;
    /// <summary>
    /// Starts at 1 for a new save; GameManager raises it by one for each newly completed level, up
    /// to 10.
    /// </summary>
    public int unlockedLevel = 1;
}

[Serializable]
public class VehicleData {
    public Engine engineValues;
    public bool isUnlocked;
    public float price;
    public string colorHex;
    public float engineUpgradeCount;
    public float speedUpgradeCount;
    public float brakeUpgradeCount;
}

[Serializable]
public class Engine {
    public float minRPM;
    public float maxRpm;
    public float maxSpeed;
    public float maxEngineTorque;
    public float brakeTorque;

    public Engine() {
        minRPM = 0f;
        maxRpm = 0f;
        maxSpeed = 0f;
        maxEngineTorque = 0f;
        brakeTorque = 0f;
    }

    public void UpgradeEngine(int amount) {
        maxEngineTorque += amount;
    }

    public void UpgradeBrake(int amount) {
        brakeTorque += amount;
    }

    public void UpgrademaxSpeed(int amount) {
        maxSpeed += amount;
    }
}

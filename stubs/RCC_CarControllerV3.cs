// Stand-in for Realistic Car Controller's car controller (a third-party Unity asset): the fields that GameManager sets.
using UnityEngine;

public class RCC_CarControllerV3 : MonoBehaviour {
    public float maxspeed;
    public float engineTorque;
    public float brakeTorque;
    public bool canControl = true;
}

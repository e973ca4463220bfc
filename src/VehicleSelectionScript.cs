/*
 * Holds the chosen truck index in a static field across scenes.
 */
using UnityEngine;

public class VehicleSelectionScript : MonoBehaviour {
    public static int vehicleIndex;
}

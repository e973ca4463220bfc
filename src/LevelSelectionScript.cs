/*
 * Holds the chosen level number in a static field across scenes.
 */
using UnityEngine;

public class LevelSelectionScript : MonoBehaviour {
    public static int levelNumber;
}

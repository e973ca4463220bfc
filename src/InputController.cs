/*
 * Tracks whether the input slider is held: the two pointer methods set and clear isPressed, which
 * other scripts read through the static instance.
 */
using UnityEngine;

public class InputController : MonoBehaviour {
    public static InputController instance;
    [HideInInspector]
    public bool isPressed;

    void Awake() {
        instance = this;
    }

    public void OnPointerDownSlider() {
        isPressed = true;
    }

    public void OnPointerUPSlider() {
        isPressed = false;
    }
}

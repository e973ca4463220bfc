/*
 * Turns its object to face Target after each frame's Update, either snapping with LookAt or easing
 * with Slerp; nothing happens while Target is null.
 */
using UnityEngine;

public class LookAtTargetController : MonoBehaviour {
    public Transform Target;
    public bool smooth = true;
    public float damping = 6f;

    void Start() {
    }

    void LateUpdate() {
        if (Target != null) {
            if (smooth) {
                Quaternion rotation = Quaternion.LookRotation(Target.position - transform.position);
                // At damping 6 and 60 fps, t is 0.1, so each frame covers a tenth of the remaining
                // angle; a larger damping turns faster.
                transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * damping);
            } else {
                transform.LookAt(Target);
            }
        }
    }
}

/*
 * Routes the truck's contacts to GameManager: a Checkpoint advances the pickup, a Parking area
 * shows the parking image, and an Obstacle reports impact speed as damage.
 */
using UnityEngine;

public class TriggerController : MonoBehaviour {
    public Transform materialInstantiatePoint;

    void OnTriggerEnter(Collider other) {
        if (other.gameObject.CompareTag("Checkpoint")) {
            GameManager.instance.NextPickUp();
        } else if (other.gameObject.CompareTag("Parking")) {
            GameManager.instance.parkingImage.gameObject.SetActive(true);
        }
    }

    void OnCollisionEnter(Collision collision) {
        if (collision.gameObject.CompareTag("Obstacle")) {
            GameManager.instance.CalculateDamage(collision.relativeVelocity.magnitude);
        }
    }
}

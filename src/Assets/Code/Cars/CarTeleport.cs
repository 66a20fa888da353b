/*
 * When a collider on the Body layer enters this trigger, moves the object that owns its attached
 * rigidbody to the target's position.
 */
using UnityEngine;
using com.beltelor.LORVARELLib.Components.Interfaces;

namespace Assets.Code.Cars {
    class CarTeleport : MonoBehaviour, IMB_OnTriggerEnter2D {

        public Transform target;

        public void OnTriggerEnter2D(Collider2D collision) {
            if (collision.gameObject.layer == (int)SRLayers.Body) {
                var rBody = collision.attachedRigidbody;
                // Colliders with no attached rigidbody are ignored, and nothing is moved.
                if (!rBody) return;
                rBody.gameObject.transform.position = target.position;
            }
        }
    }
}

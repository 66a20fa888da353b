/*
 * Instantiates a rigidbody prefab at a transform and launches it along that transform's z rotation
 * with a random force.
 */
using JetBrains.Annotations;
using UnityEngine;


namespace Assets.modules.code_events.Events {
  [AddComponentMenu("")]
  class SpawnBodyWithForce : CodeEvent {
    [SerializeField, NotNull] Rigidbody2D go;
    [SerializeField, NotNull] Transform position;
    [SerializeField] ForceMode2D forceMode;
    [SerializeField] float forceFrom;
    [SerializeField] float forceTo;
    [SerializeField] bool inheritRotation;


    public override void onEvent() {
      float force = Random.Range(forceFrom, forceTo);
      float angle = position.rotation.eulerAngles.z;
      float angleInRadians = angle *  Mathf.Deg2Rad;
      // Turns the z angle into a unit direction, so 90 degrees gives about (0, 1), which is
      // straight up.
      Vector2 flyAngle = new Vector2(Mathf.Cos(angleInRadians), Mathf.Sin(angleInRadians));
      //It puts object on center of Instantiating object
      Rigidbody2D instaniated = Instantiate(go, position.position, Quaternion.identity);
      if(inheritRotation) instaniated.transform.rotation = position.rotation;

      instaniated.AddForce(flyAngle * force, forceMode);
    }
  }
}

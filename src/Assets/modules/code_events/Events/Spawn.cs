/*
 * When fired, instantiates a prefab a random number of times at the chosen transform or at this
 * object's pivot, optionally spread out inside a box. Copies can be parented to this object,
 * scaled uniformly and given this object's rotation. OnValidate keeps the count range ordered, and
 * the gizmo for the selected object draws the same box used for the spread.
 */
using AdvancedInspector;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.unity_serialization;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;


namespace Assets.modules.code_events.Events {
  [AddComponentMenu("")]
  public class Spawn : CodeEvent, IMB_OnDrawGizmosSelected, IMB_OnValidate {
    [SerializeField, NotNull] GameObject toSpawn; 
    [SerializeField, FormerlySerializedAs("counToSpawnFrom")] uint countToSpawnFrom = 1;
    [SerializeField, FormerlySerializedAs("counToSpawnTo")]   uint countToSpawnTo = 1;
    [SerializeField] bool scaleSpawnedObject;
    [SerializeField, Inspect("scaleObject")] float scaleTo = 1;
    [SerializeField] bool inheritRotation;
    [SerializeField] bool inObject;
    [SerializeField] UnityOptionVector3 inArea;
    [SerializeField, Help(HelpType.Info, "If position is not set it will spawn on object pivot.")]
    Transform position;

    /// <summary>
    /// Raises the upper bound to at least the lower one, so from 3 and to 1 becomes 3 and 3.
    /// </summary>
    public void OnValidate() {
      countToSpawnTo = System.Math.Max(countToSpawnTo, countToSpawnFrom);
    }

    public override void onEvent() {
      // The uint bounds convert to float, so the float overload runs and the count can be
      // fractional; the loop rounds it up, so 1.2 spawns two copies.
      float howManySpawned = Random.Range(countToSpawnFrom, countToSpawnTo);
      for(int i = 0; i < howManySpawned; i++){
        Vector3 overridingPosition = targetPosition;
        // Each half-extent that inArea yields moves the copy by up to plus or minus that amount on
        // each axis.
        foreach(var area in inArea.value) {
          overridingPosition += new Vector3(
            Random.Range(-area.x, area.x),
            Random.Range(-area.y, area.y),
            Random.Range(-area.z, area.z)
          );
        }

        GameObject go = Instantiate(
          toSpawn, overridingPosition
          , Quaternion.identity
        );
        if(inObject) go.transform.parent = gameObject.transform;
        if(scaleSpawnedObject) go.transform.localScale = new Vector3(scaleTo, scaleTo, scaleTo);
        if(inheritRotation) go.transform.rotation = transform.rotation;
      } 
    }

    bool scaleObject() { return scaleSpawnedObject; }

    Vector3 targetPosition {
      get {
        return position ? position.position : gameObject.transform.position; }
    }

    /// <summary>
    /// The cube size is doubled because area holds half-extents, which matches the plus-or-minus
    /// range used when spawning.
    /// </summary>
    public void OnDrawGizmosSelected() {
      foreach(var area in inArea.value)
        Gizmos.DrawWireCube(targetPosition, area * 2);
    }
  }
}

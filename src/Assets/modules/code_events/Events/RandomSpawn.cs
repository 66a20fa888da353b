/*
 * When fired, instantiates prefabs picked by the random extension over toSpawn, at the given
 * transform or at this object's pivot. It can also parent the copies to this object and scale them
 * uniformly.
 */
using AdvancedInspector;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.validations;
using JetBrains.Annotations;
using UnityEngine;


namespace Assets.modules.code_events.Events {
  [AddComponentMenu("")]
  class RandomSpawn : CodeEvent {
    [SerializeField, NonEmpty, NotNull] GameObject[] toSpawn; 
    [SerializeField] int counToSpawnFrom = 1; 
    [SerializeField] int counToSpawnTo = 1; 
    [SerializeField] bool scaleSpawnedObject;
    [SerializeField, Inspect("scaleObject")] float scaleTo = 1;
    [SerializeField] bool inObject;
    [SerializeField, Help(HelpType.Info, "If position is not set it will spawn on object pivot.")]
    Transform position;

    public override void onEvent() {
      foreach(GameObject spwanObject in toSpawn.random()) { 
        // Integer Random.Range leaves out the upper bound, so 1 to 3 spawns one or two copies;
        // equal bounds, like the default 1 and 1, return that bound and give one copy.
        int howManySpawned = Random.Range(counToSpawnFrom, counToSpawnTo);
        for(int i = 0; i < howManySpawned; i++){ 
          Vector3 overridingPosition = position ? position.position : gameObject.transform.position;
          GameObject go = Instantiate(
            spwanObject, overridingPosition, Quaternion.identity
          );
          if(inObject) go.transform.parent = gameObject.transform;
          if(scaleSpawnedObject) go.transform.localScale = new Vector3(scaleTo, scaleTo, scaleTo);
        } 
      }
    }

    /// <summary>
    /// The Inspect attribute on scaleTo uses this to decide whether that field is shown in the
    /// inspector.
    /// </summary>
    bool scaleObject() { return scaleSpawnedObject; }
  }

}

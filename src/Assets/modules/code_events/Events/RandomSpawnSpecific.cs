/*
 * Makes a two-level random pick: the random extension chooses groups from objects, then prefabs
 * within each chosen group's toSpawn. Each prefab is spawned a random number of times at its
 * group's transform or at this object's pivot.
 */
using AdvancedInspector;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.validations;
using JetBrains.Annotations;
using UnityEngine;


namespace Assets.modules.code_events.Events {
  [AddComponentMenu("")]
  class RandomSpawnSpecific : CodeEvent {

    [System.Serializable]
    struct SpecifiedObject { 
      [NotNull, NonEmpty] public GameObject[] toSpawn; 
      public int counToSpawnFrom; 
      public int counToSpawnTo; 
      public bool inObject;
      [Help(HelpType.Info, "If position is not set it will spawn on object pivot.")]
      public Transform position;
    }
    
    [SerializeField, NotNull, NonEmpty] SpecifiedObject[] objects; 

    public override void onEvent() {
      foreach(SpecifiedObject sObj in objects.random()) {
        foreach(GameObject prefab in sObj.toSpawn.random())
        {
          // The count is drawn for each prefab with the upper bound left out, so 2 to 4 gives two
          // or three copies; every copy shares the position computed here.
          int howManySpawned = Random.Range(sObj.counToSpawnFrom, sObj.counToSpawnTo);
          Vector3 spawnPosition = sObj.position ? sObj.position.position : gameObject.transform.position;
          for(int i = 0; i < howManySpawned; i++) { 
            GameObject go = Instantiate(
              prefab, spawnPosition, Quaternion.identity
            );
            if(sObj.inObject) go.transform.parent = gameObject.transform;
          }
        }
      }
    }
  }
}

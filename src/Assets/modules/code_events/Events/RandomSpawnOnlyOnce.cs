/*
 * Each time it fires, spawns one prefab for each SpawnInfo entry, drawing prefabs from a shuffled
 * sequence of the pool that is created on first use. Each entry sets the spawn position and
 * whether the copy is parented to this object or scaled.
 */
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.validations;
using JetBrains.Annotations;
using UnityEngine;


namespace Assets.modules.code_events.Events {
  [AddComponentMenu("")]
  class RandomSpawnOnlyOnce : CodeEvent {
    [SerializeField, NotNull, NonEmpty] GameObject[] objectPool; 
    [SerializeField, NotNull] SpawnInfo[] spawnTimes;

    [System.Serializable]
    struct SpawnInfo { 
      public bool inObject;
      public bool scaleObject;
      public float scale;
      [NotNull] public Transform position;
    }

    /// <summary>
    /// Kept between calls so later draws continue the same sequence instead of starting over; init
    /// creates it the first time.
    /// </summary>
    IEnumerator<GameObject> randomized;

    void init() {
      if(randomized == null) {
        randomized = objectPool.shuffleRepeatedly(Rng.now).GetEnumerator();
      }
    }

    public override void onEvent() {
      init();
      foreach(SpawnInfo spwnInfo in spawnTimes) { 
        spawn(spwnInfo);
      } 
    }

    void spawn(SpawnInfo sObj) {
      randomized.MoveNext();
      GameObject selectedObject = randomized.Current; 
      GameObject go = Instantiate(
        selectedObject, sObj.position.position, Quaternion.identity
      );
      if(sObj.inObject) go.transform.parent = transform;
      if(sObj.scaleObject) go.transform.localScale = new Vector3(sObj.scale, sObj.scale, sObj.scale);
    }
  }
}

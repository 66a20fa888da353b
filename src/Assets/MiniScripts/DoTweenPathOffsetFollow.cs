using JetBrains.Annotations;
using UnityEngine;
using com.beltelor.LORVARELLib.Components.Interfaces;

/// <summary> Used to follow DoPath on some child object and set a static offset for that position (x,y). </summary>
namespace Assets.MiniScripts {
  class DoTweenPathOffsetFollow : MonoBehaviour, IMB_Update, IMB_OnEnable {
    [SerializeField, NotNull]
    Transform doTweenTarget;

    Vector3 offset;

    /// <summary>
    /// The offset is captured again on every enable, so re-enabling keeps the current relative
    /// position rather than the first one.
    /// </summary>
    public void OnEnable() {
      offset = transform.position - doTweenTarget.position;
    }

    public void Update() {
      transform.position = doTweenTarget.position + offset;
    }

  }
}

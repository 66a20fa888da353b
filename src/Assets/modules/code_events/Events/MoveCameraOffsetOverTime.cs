/*
 * Publishes a camera-offset request when fired and leaves the actual camera movement to code that
 * subscribes. Firing pushes the component itself into a static subject shared by every instance,
 * and subscribers read its offset and duration through the read-only properties. CameraOffsetData
 * is a separate immutable value pairing an offset with a duration, with equality and hashing over
 * both fields.
 */
using System;
using AdvancedInspector;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;
using com.beltelor.LORVARELLib.Reactive;


namespace Assets.modules.code_events.Events {
  /// <summary>
  /// This is not a standalone code event, game code needs to support it.
  /// </summary>
  [AddComponentMenu("")]
  [Help(HelpType.Info, "This is not a standalone code event, game code needs to support it.")]
  public class MoveCameraOffsetOverTime : CodeEvent {
    /// <summary>
    /// Static, so one stream carries events from all instances; code that reacts to them subscribes
    /// through onEvent_.
    /// </summary>
    static readonly Subject<MoveCameraOffsetOverTime> eventSubject
      = new Subject<MoveCameraOffsetOverTime>();
    [PublicAPI] public static IObservable<MoveCameraOffsetOverTime> onEvent_ 
      { get { return eventSubject; } }

    /// <summary>
    /// FormerlySerializedAs keeps the values saved under the old field names when existing scenes
    /// and prefabs load.
    /// </summary>
    [FormerlySerializedAs("offset"), SerializeField] Vector3 _offset;
    [FormerlySerializedAs("duration"), SerializeField] float _duration = 1;

    public override void onEvent() => eventSubject.push(this);

    public Vector3 offset { get { return _offset; } }
    public float duration { get { return _duration; } }
  }

  public struct CameraOffsetData : IEquatable<CameraOffsetData> {
    public readonly Vector3 offset;
    public readonly float duration;

    public CameraOffsetData(Vector3 offset, float duration) {
      this.offset = offset;
      this.duration = duration;
    }

    public override string ToString() 
    { return $"CameraOffsetData(offset: {offset}, duration: {duration})"; }

    /// <summary>
    /// Folds both fields in with the multiplier 397, and unchecked lets overflow wrap instead of
    /// throwing; starting from 0, the first step gives just the offset hash.
    /// </summary>
    public override int GetHashCode() {
      unchecked {
        var hashCode = 0;
        hashCode = (hashCode*397) ^ offset.GetHashCode();
        hashCode = (hashCode*397) ^ duration.GetHashCode();
        return hashCode;
      }
    }

    public bool Equals(CameraOffsetData other) =>
      offset.Equals(other.offset) && duration.Equals(other.duration);

    /// <summary>
    /// Null and boxed values of other types compare unequal; a boxed CameraOffsetData is unboxed
    /// and compared field by field.
    /// </summary>
    public override bool Equals(object obj) {
      if (ReferenceEquals(null, obj)) return false;
      return obj is CameraOffsetData && Equals((CameraOffsetData) obj);
    }

    public static bool operator ==(CameraOffsetData left, CameraOffsetData right) 
      => left.Equals(right);
    public static bool operator !=(CameraOffsetData left, CameraOffsetData right) 
      => !left.Equals(right);
  }
}

// Stand-in for the Unity engine: simple 2D physics (bodies integrated each fixed step, box overlaps for contacts, no solver).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
  public enum ForceMode2D { Force = 0, Impulse = 1 }
  public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }
  public enum RigidbodyInterpolation2D { None, Interpolate }

  public static class Physics2D {
    public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);
    /// Pairs of colliders that overlapped at the last physics step.
    static readonly HashSet<(Collider2D a, Collider2D b)> contacts = new HashSet<(Collider2D, Collider2D)>();

    internal static void clear() { contacts.Clear(); gravity = new Vector2(0, -9.81f); }

    internal static IEnumerable<Collider2D> touching(Collider2D c) =>
      contacts.Where(p => ReferenceEquals(p.a, c) || ReferenceEquals(p.b, c)).Select(p => ReferenceEquals(p.a, c) ? p.b : p.a).Where(o => o);

    internal static void step(float dt) {
      foreach (var joint in Object.FindObjectsOfType<HingeJoint2D>()) if (joint.enabled) joint.drive();
      foreach (var body in Object.FindObjectsOfType<Rigidbody2D>()) body.integrate(dt);
      var colliders = Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled).ToArray();
      var now = new HashSet<(Collider2D a, Collider2D b)>();
      for (var i = 0; i < colliders.Length; i++)
        for (var j = i + 1; j < colliders.Length; j++) {
          Collider2D a = colliders[i], b = colliders[j];
          Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
          if (ra == null && rb == null || ra != null && ReferenceEquals(ra, rb)) continue;
          // A kinematic body still gets contacts and OnCollision messages with other kinematic
          // bodies and with static colliders in this stub, unlike Unity, where by default
          // (useFullKinematicContacts off) such non-trigger pairs send no collision messages.
          if ((ra == null || ra.bodyType == RigidbodyType2D.Static) && (rb == null || rb.bodyType == RigidbodyType2D.Static)) continue;
          if (overlap(a.bounds, b.bounds)) now.Add((a, b));
        }
      var previous = contacts.ToArray();
      contacts.Clear();
      contacts.UnionWith(now);
      foreach (var p in previous) if (!now.Contains(p)) notify(p.a, p.b, "Exit");
      foreach (var p in now) notify(p.a, p.b, previous.Contains(p) ? "Stay" : "Enter");
    }

    static bool overlap(Bounds a, Bounds b) =>
      a.min.x <= b.max.x && a.max.x >= b.min.x && a.min.y <= b.max.y && a.max.y >= b.min.y;

    static void notify(Collider2D a, Collider2D b, string phase) {
      if (a.isTrigger || b.isTrigger) {
        sendTo(a, "OnTrigger" + phase + "2D", b);
        sendTo(b, "OnTrigger" + phase + "2D", a);
      } else {
        sendTo(a, "OnCollision" + phase + "2D", new Collision2D(b, a));
        sendTo(b, "OnCollision" + phase + "2D", new Collision2D(a, b));
      }
    }

    /// Sends to the collider's object and to its body's object, if that is another one.
    static void sendTo(Collider2D c, string message, object arg) {
      if (!c || !c.gameObject.activeInHierarchy) return;
      var targets = new List<GameObject> { c.gameObject };
      var body = c.attachedRigidbody;
      if (body != null && body.gameObject != c.gameObject) targets.Add(body.gameObject);
      foreach (var go in targets)
        foreach (var comp in go.components.ToArray()) Engine.send(comp, message, arg);
    }
  }

  public class Collision2D {
    public Collider2D collider { get; }
    public Collider2D otherCollider { get; }
    public Rigidbody2D rigidbody => collider.attachedRigidbody;
    public Rigidbody2D otherRigidbody => otherCollider.attachedRigidbody;
    public Vector2 relativeVelocity { get; }
    public Collision2D(Collider2D collider, Collider2D otherCollider) {
      this.collider = collider; this.otherCollider = otherCollider;
      relativeVelocity = (rigidbody ? rigidbody.velocity : Vector2.zero) - (otherRigidbody ? otherRigidbody.velocity : Vector2.zero);
    }
  }

  public sealed class PhysicsMaterial2D : Object {
    public float bounciness;
  }

  /// A body moved each fixed step: dynamic ones by gravity, forces and velocity, kinematic ones by velocity.
  public sealed class Rigidbody2D : Component {
    public Vector2 velocity;
    public float angularVelocity, mass = 1, gravityScale = 1;
    public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
    /// <summary>
    /// Interpolation is stored but has no effect, because integrate moves the transform once per
    /// fixed step. With Interpolate, Unity instead smooths the transform between steps.
    /// </summary>
    public RigidbodyInterpolation2D interpolation;
    Vector2 force;
    Vector2? moveTo;

    public Vector2 position { get => transform.position; set { var p = transform.position; transform.position = new Vector3(value.x, value.y, p.z); } }
    public float rotation { get => transform.eulerAngles.z; set { var e = transform.eulerAngles; transform.eulerAngles = new Vector3(e.x, e.y, value); } }

    public void AddForce(Vector2 f, ForceMode2D mode = ForceMode2D.Force) {
      if (bodyType != RigidbodyType2D.Dynamic) return;
      if (mode == ForceMode2D.Impulse) velocity += f / mass; else force += f;
    }
    public void MovePosition(Vector2 p) => moveTo = p;
    public bool IsTouchingLayers(int layerMask = -1) => colliders().Any(own => own.IsTouchingLayers(layerMask));
    IEnumerable<Collider2D> colliders() => gameObject.GetComponentsInChildren<Collider2D>().Where(c => c.attachedRigidbody == this);

    internal void integrate(float dt) {
      if (bodyType == RigidbodyType2D.Static) return;
      if (bodyType == RigidbodyType2D.Dynamic) velocity += (Physics2D.gravity * gravityScale + force / mass) * dt;
      force = Vector2.zero;
      position = moveTo ?? position + velocity * dt;
      rotation += angularVelocity * dt;
      moveTo = null;
    }
  }

  public class Collider2D : Behaviour {
    public bool isTrigger;
    public Vector2 offset;
    public PhysicsMaterial2D sharedMaterial;
    public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>(true);
    /// Size of the shape in local space, before offset and scale.
    internal virtual Bounds shape => new Bounds(Vector3.zero, Vector3.zero);
    /// Axis-aligned world bounds of the shape (rotation not taken into account).
    public Bounds bounds { get { var l = shape; return transform.worldBounds(new Bounds(l.center + (Vector3) offset, l.size)); } }
    public bool IsTouchingLayers(int layerMask = -1) => Physics2D.touching(this).Any(o => ((1 << o.gameObject.layer) & layerMask) != 0);
  }
  public sealed class BoxCollider2D : Collider2D {
    public Vector2 size = Vector2.one;
    internal override Bounds shape => new Bounds(Vector3.zero, size);
  }
  /// 3D collider: only enabled is used.
  public class Collider : Behaviour {
  }
  [Serializable]
  public struct JointMotor2D {
    public float motorSpeed;
  }
  /// A hinge whose motor turns its body at motorSpeed relative to the connected body (no torque limit).
  public sealed class HingeJoint2D : Behaviour {
    public Rigidbody2D connectedBody;
    public Rigidbody2D attachedRigidbody => GetComponent<Rigidbody2D>();
    public JointMotor2D motor;
    public bool useMotor;
    float? referenceAngleRaw;
    float relative => (attachedRigidbody ? attachedRigidbody.rotation : 0) - (connectedBody ? connectedBody.rotation : 0);
    public float referenceAngle => referenceAngleRaw ?? (float) (referenceAngleRaw = relative);
    public float jointAngle => Mathf.DeltaAngle(referenceAngle, relative);
    /// <summary>
    /// The hinge keeps no anchor: it only sets the body's spin, so the two bodies are not held
    /// together, unlike Unity, which pins them at the anchor point.
    /// </summary>
    internal void drive() {
      var body = attachedRigidbody;
      if (!useMotor || !body) return;
      _ = referenceAngle;
      body.angularVelocity = (connectedBody ? connectedBody.angularVelocity : 0) + motor.motorSpeed;
    }
  }
}

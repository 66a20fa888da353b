using System;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.Audio;

namespace Assets.Code.Cars {
  /// <summary>
  /// A car driven through its body: forward speeds it up to the right, back brakes and then
  /// reverses, tilt turns it (1 leans it forward, clockwise).
  /// </summary>
  public class BaseCar : MonoBehaviour {
    public Rigidbody2D body;
    /// <summary>
    /// The car's looks; addSprites replaces them.
    /// </summary>
    public CarSprites carSprites;

    public float maxSpeed = 20f;
    /// <summary>
    /// Units per second gained each second while going forward.
    /// </summary>
    public float acceleration = 10f;
    public float brake = 20f;
    public float reverseSpeed = 5f;
    /// <summary>
    /// Degrees per second gained each second at full tilt.
    /// </summary>
    public float tiltAcceleration = 300f;

    [NonSerialized] public bool lost;

    readonly Subject<Collider2D> _finishTrigger = new Subject<Collider2D>(), _carTrigger = new Subject<Collider2D>();
    readonly Subject<Collision2D> _collisions = new Subject<Collision2D>();
    readonly Subject<Option<Sprite>> _wheelTouch = new Subject<Option<Sprite>>();
    readonly Subject<Unit> _onFixedUpdate = new Subject<Unit>();

    /// <summary>
    /// The body entered a trigger named "Finish".
    /// </summary>
    public Observable<Collider2D> finishTrigger => _finishTrigger;
    /// <summary>
    /// The body entered any other trigger.
    /// </summary>
    public Observable<Collider2D> carTrigger => _carTrigger;
    public Observable<Collision2D> collisions => _collisions;
    /// <summary>
    /// The sprite of the surface the car touches, none once it touches nothing.
    /// </summary>
    public Observable<Option<Sprite>> wheelTouch => _wheelTouch;
    public Observable<Unit> onFixedUpdate => _onFixedUpdate;

    protected bool controllable;
    int contacts;

    public void Awake() {
      if (!body) body = GetComponentInChildren<Rigidbody2D>();
      body.gameObject.EnsureComponent<CarBodyEvents>().car = this;
    }

    /// <summary>
    /// Only a controllable car answers updatePhysics.
    /// </summary>
    public virtual void init(bool controllable) {
      this.controllable = controllable;
      lost = false;
    }

    public void addSprites(CarSprites sprites, AudioMixerGroup audioGroup) {
      if (carSprites) Destroy(carSprites.gameObject);
      carSprites = Instantiate(sprites, body.transform);
      carSprites.transform.localPosition = Vector3.zero;
      if (carSprites.customAudio) carSprites.customAudio.setOutput(audioGroup);
    }

    public virtual void updatePhysics(bool forward, bool back, float tilt) {
      if (!controllable) return;
      var dt = Time.fixedDeltaTime;
      var v = body.velocity;
      if (forward) v.x = Mathf.MoveTowards(v.x, maxSpeed, acceleration * dt);
      else if (back) v.x = Mathf.MoveTowards(v.x, -reverseSpeed, brake * dt);
      body.velocity = v;
      body.angularVelocity -= tilt * tiltAcceleration * dt;
    }

    public void setGravityScale(float scale) => body.gravityScale = scale;

    /// <summary>
    /// Speed over maxSpeed, at most 1.
    /// </summary>
    public float getCurrentSpeedRatio() => Mathf.Clamp01(body.velocity.magnitude / maxSpeed);

    public void FixedUpdate() {
      fixedUpdate();
      _onFixedUpdate.push(F.unit);
    }

    protected virtual void fixedUpdate() { }

    internal void triggerEntered(Collider2D c) {
      if (c.gameObject.name == "Finish") _finishTrigger.push(c);
      else _carTrigger.push(c);
    }

    internal void collisionEntered(Collision2D col) {
      contacts++;
      _collisions.push(col);
      var sr = col.collider.GetComponent<SpriteRenderer>();
      _wheelTouch.push(sr && sr.sprite ? F.some(sr.sprite) : F.none<Sprite>());
    }

    internal void collisionExited() {
      contacts = Mathf.Max(contacts - 1, 0);
      if (contacts == 0) _wheelTouch.push(F.none<Sprite>());
    }
  }

  /// <summary>
  /// Hands the body's trigger and collision messages to its car.
  /// </summary>
  public class CarBodyEvents : MonoBehaviour {
    [NonSerialized] public BaseCar car;

    public void OnTriggerEnter2D(Collider2D c) => car.triggerEntered(c);
    public void OnCollisionEnter2D(Collision2D col) => car.collisionEntered(col);
    public void OnCollisionExit2D(Collision2D col) => car.collisionExited();
  }
}

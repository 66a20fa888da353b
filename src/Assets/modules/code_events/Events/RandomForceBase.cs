/*
 * Shared base for random-force events: firing calls the subclass's applyForce, which draws each
 * axis between the from and to vectors.
 */
using UnityEngine;


namespace Assets.modules.code_events.Events {
  [AddComponentMenu("")]
  abstract class RandomForceBase : CodeEvent {
    [SerializeField] Vector2 from;
    [SerializeField] Vector2 to;

    protected abstract void applyForce();

    public override void onEvent() {
      applyForce();
    }

    protected Vector2 randomForceToBody() { 
      return new Vector2(
        Random.Range(from.x, to.x),
        Random.Range(from.y, to.y)
      );
    }
  }
}

/*
 * Applies a random force from the base class to the assigned body, or to this object's own
 * Rigidbody2D if none is assigned.
 */
using AdvancedInspector;
using UnityEngine;


namespace Assets.modules.code_events.Events {
  [AddComponentMenu("")]
  class RandomForce : RandomForceBase {
    [SerializeField, Help(HelpType.Info
                        , "If not set, will use this game object Rigidbody2D to apply force.")] 
    Rigidbody2D forceToApply;

    protected override void applyForce() {
      if(forceToApply) forceToApply.AddForce(randomForceToBody());
      else {
        Rigidbody2D rigidBody = this.GetComponent<Rigidbody2D>();
        if(rigidBody) rigidBody.AddForce(randomForceToBody());
        else Debug.LogError("No RigidBody2D found on object: \n" 
          + getRecursiveNameOfGameObject(gameObject) + ".");
      }

    }

    /// <summary>
    /// Builds the path from this object up to the root for the error message, such as Child &lt;-
    /// Parent &lt;- Root, and recurses until a transform has no parent.
    /// </summary>
    private string getRecursiveNameOfGameObject(GameObject go) {
      return go.name + (go.transform.parent ? 
                    " <- " + getRecursiveNameOfGameObject(go.transform.parent.gameObject)
                  : "");
    }

  }
}

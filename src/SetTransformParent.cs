/*
 * Detaches this object from its parent, making it a root object in the scene.
 */
using UnityEngine;

public class SetTransformParent : MonoBehaviour
{
    public void SetNullParent()
    {
        gameObject.transform.parent = null;
    }
}

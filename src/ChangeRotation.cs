/*
 * Sets this object's world rotation to the x, y, z Euler angles in degrees; both public methods
 * apply identical angles.
 */
using UnityEngine;

public class ChangeRotation : MonoBehaviour {

    public float x = 0;
    public float y = 0;
    public float z = 0;

    public void ChangeRotationOfThisObject()
    {
        transform.rotation = Quaternion.Euler(x, y, z);
    }

    public void ChangeRotationR()
    {
        transform.rotation = Quaternion.Euler(x, y, z);
    }
}

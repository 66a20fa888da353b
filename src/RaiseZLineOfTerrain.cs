/*
 * Lets events change bottomLineZ on the Level component of the object named Level, and restore the
 * value it had during Awake.
 */
using UnityEngine;
using Assets.Code;

public class RaiseZLineOfTerrain : MonoBehaviour
{
    Level level;

    private float savedZ;

    void Awake()
    {
        level = GameObject.Find("Level").GetComponent<Level>();
        savedZ = level.bottomLineZ;
    }

    public void raiseZLine(float z)
    {
        level.bottomLineZ = z;
    }

    public void ResetZLine()
    {
        level.bottomLineZ = savedZ;
    }
}

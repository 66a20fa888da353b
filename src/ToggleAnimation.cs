/*
 * Flips this object by rotating it 180 degrees about its local Y axis (ToggleX) or X axis
 * (ToggleY); on enable, each selected random flip happens with a 50% chance.
 */
using UnityEngine;

public class ToggleAnimation : MonoBehaviour
{
    public bool randomFlipX = false;
    public bool randomFlipY = false;

    void OnEnable()
    {
        if (randomFlipX)
            if (Random.Range(0, 2) == 1)
                ToggleX();

        if (randomFlipY)
            if (Random.Range(0, 2) == 1)
                ToggleY();
    }

    public void ToggleY()
    {
        gameObject.transform.Rotate(180, 0, 0, Space.Self);
    }

    public void ToggleX()
    {
        gameObject.transform.Rotate(0, 180, 0, Space.Self);
    }
}

/*
 * Moves this object toward Path points in order at speed units per second, switching to the next
 * point on arrival and looping back to the first.
 */
using UnityEngine;

public class MovePathAnimation : MonoBehaviour {

    public float speed = 2.5f;
    public Transform[] Path;

    private int i;


    void Update()
    {
        float step = speed * Time.deltaTime;

        if (transform.position == Path[i].position)
        {

            i++;

            if (i >= Path.Length)
                i = 0;
        }


        transform.position = Vector3.MoveTowards(transform.position, Path[i].position, step);

    }
}

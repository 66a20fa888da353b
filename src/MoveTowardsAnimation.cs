using UnityEngine;
using UnityEngine.Events;

public class MoveTowardsAnimation : MonoBehaviour {

    public Transform moveTo;
    private float spd = 0;
    public float speed = 0;
    public float accelaration = 0;
    public UnityEvent afterReached;
    public bool onlyOnce = true;
	public void Update () {

        // spd grows every frame, so movement keeps speeding up; for example, speed 10 and
        // accelaration 100 add 0.1 per frame. With accelaration 0 it moves at speed from the start.
        spd = accelaration == 0 ? speed : spd + speed / accelaration;

        if(moveTo != null)
        gameObject.transform.position = Vector3.MoveTowards(gameObject.transform.position, moveTo.position, spd * Time.deltaTime);
        // With onlyOnce set, afterReached fires on the first frame at the target, and later frames
        // there do nothing.
        if(moveTo != null && moveTo.position == this.gameObject.transform.position)
            if(afterReached != null)
                if (onlyOnce)
                {
                    afterReached.Invoke();
                    onlyOnce = false;
                }

	}
}

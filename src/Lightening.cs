/*
 * Flashes this sprite by fading its alpha from 0 up to 1 and back to 0. Awake hides the sprite and
 * saves the inspector timings so the Reset methods can undo Edit calls. DoLightening starts a
 * flash; each Update raises the working color's alpha, lowers it once it has reached 1, stops at
 * 0, and writes the color to the sprite.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class Lightening : MonoBehaviour
{
    private SpriteRenderer sprite;

    public float lighteningStartTime;
    public float lighteningEndTime;

    Color tempColor;

    private bool allowToDoLightening = false;
    private bool finishedStart = false;

    private float savedStartTime;
    private float savedEndTime;

    void Awake()
    {
        sprite = gameObject.GetComponent<SpriteRenderer>();
        tempColor = sprite.color;
        tempColor.a = 0;
        sprite.color = tempColor;

        savedStartTime = lighteningStartTime;
        savedEndTime = lighteningEndTime;
    }

	void Update () {

        if (allowToDoLightening)
        {
            StartLightening();
            if (finishedStart)
                EndLightening();    
        }

        sprite.color = tempColor;
	}

    public void DoLightening()
    {
        // Clears any flash in progress so a new call always restarts from alpha 0.
        ResetLightening();
        allowToDoLightening = true;
    }

    public void EditLighteningStartTime(float time)
    {
        lighteningStartTime = time;
    }

    public void EditLighteningEndTime(float time)
    {
        lighteningEndTime = time;
    }

    public void ResetLighteningTime()
    {
        ResetLighteningEnd();
        ResetLighteningStart();
    }

    public void ResetLighteningStart()
    {
        lighteningStartTime = savedStartTime;
    }

    public void ResetLighteningEnd()
    {
        lighteningEndTime = savedEndTime;
    }

    void ResetLightening()
    {
        tempColor.a = 0;
        allowToDoLightening = false;
        finishedStart = false;
    }

    void StartLightening()
    {
        // Reads the sprite's alpha, written at the end of the previous Update, so falling starts
        // on the frame after the working alpha reaches 1.
        if(sprite.color.a < 1 && !finishedStart)
        {
            // Timings are per-frame steps, not seconds: 10 adds 0.01 per frame, so about 100
            // frames from 0 to 1.
            tempColor.a += 0.001F * lighteningStartTime;
        }
        else
        {
            finishedStart = true;
        }
    }

    void EndLightening()
    {
        if (sprite.color.a > 0)
        {
            tempColor.a -= 0.001F * lighteningEndTime;
        }
        else
        {
            allowToDoLightening = false;
            finishedStart = false;
        }
    }
}

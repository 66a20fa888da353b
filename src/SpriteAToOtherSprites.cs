/*
 * Every frame copies this object's sprite alpha onto each renderer in sprites, keeping their own
 * RGB, so they fade together with it.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class SpriteAToOtherSprites : MonoBehaviour
{
    public SpriteRenderer[] sprites;

    private SpriteRenderer sprRend;


    void Awake()
    {
        sprRend = gameObject.GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        foreach (SpriteRenderer sr in sprites)
        {
            Color c = sr.color;
            c.a = sprRend.color.a;
            sr.color = c;
        }
    }
}

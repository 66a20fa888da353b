/*
 * Mirrors the sprite through the SpriteRenderer flipX and flipY flags, each call inverting the
 * current flag; when randomFlip is True, each enable flips X with a 50% chance.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class ToggleSpriteRenderer : MonoBehaviour
{
    public enum RandomFlip
    {
        True,
        False
    }

    public RandomFlip randomFlip = RandomFlip.False;

    private SpriteRenderer sprite;
	
	internal void Awake ()
	{
        // Awake runs before OnEnable, so sprite is set before OnEnable may call ToggleX.
        sprite = gameObject.GetComponent<SpriteRenderer>();
	}

    void OnEnable()
    {
        if (randomFlip == RandomFlip.True)
            if (Random.Range(0, 2) == 1)
                ToggleX();
    }

    public void ToggleX()
    {
        if (sprite.flipX)
            sprite.flipX = false;
        else
            sprite.flipX = true;
    }

    public void ToggleY()
    {
        if (sprite.flipY)
            sprite.flipY = false;
        else
            sprite.flipY = true;
    }
}

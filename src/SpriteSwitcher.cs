/*
 * Cycles an Image through a list of sprites, showing the next frame every Interval seconds.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class SpriteSwitcher : MonoBehaviour
{
    public int Index = 0;
    public float Timer = 0;
    public float Interval = 0.25f;
    public List<Sprite> SpriteFrames = new List<Sprite>();

    private Image spriteImage;

    // Use this for initialization
    protected virtual void Awake()
    {
        spriteImage = GetComponent<Image>();
    }

    // Update is called once per frame
    protected virtual void Update()
    {
        Timer -= Time.deltaTime;

        // Timer resets to Interval and drops any overshoot, so slow frames stretch the cycle
        // slightly.
        if (Timer <= 0)
        {
            Timer = Interval;

            if (SpriteFrames.Count > 0)
            {
                // Index advances before a sprite is shown, so with three frames the order is 1, 2,
                // 0.
                Index = (Index + 1) % SpriteFrames.Count;
                spriteImage.sprite = SpriteFrames[Index];
            }
            else
            {
                spriteImage.sprite = null;
            }
        }
    }
}

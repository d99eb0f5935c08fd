/*
 * Cycles an Image or a SpriteRenderer through a sprite array on a timer. switchSprite reschedules
 * itself through Invoke every speed seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class IconAnimator : MonoBehaviour
{
    public Sprite[] sprites;
    private int i;
    public float speed;

    // Start is called before the first frame update
    void Start()
    {
        i = 0;
        // A speed left at zero in the inspector falls back to 0.23 seconds per frame.
        if (speed == 0)
        {
            speed = 0.23f;
        }

        Invoke("switchSprite", speed);
    }

    // Update is called once per frame
    void Update()
    {
    }

    void switchSprite()
    {
        if (i < sprites.Length)
        {
            // A UI Image is used when present; otherwise the object's SpriteRenderer is set.
            if (gameObject.GetComponent<Image>() == null)
            {
                gameObject.GetComponent<SpriteRenderer>().sprite = sprites[i];
            }
            else
            {
                gameObject.GetComponent<Image>().sprite = sprites[i];
            }
        }
        else
        {
            // Once i passes the last index it wraps to 0, so with three sprites the indices run 0,
            // 1, 2, 0, 1, and so on.
            i = 0;
            if (gameObject.GetComponent<Image>() == null)
            {
                gameObject.GetComponent<SpriteRenderer>().sprite = sprites[i];
            }
            else
            {
                gameObject.GetComponent<Image>().sprite = sprites[i];
            }
        }

        i++;
        Invoke("switchSprite", speed);
    }
}

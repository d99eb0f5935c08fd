/*
 * Sets the kid's UI image from PlayerController flags each frame: sprite 1 while lost, and sprite
 * 2 for 0.75 seconds after a cleared obstacle, then sprite 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class kidController : MonoBehaviour
{
    private GameObject cam;
    private PlayerController pc;

    public Sprite[] sprites;

    // Start is called before the first frame update
    void Start()
    {
        cam = GameObject.FindGameObjectWithTag("MainCamera");
        pc = cam.GetComponentsInChildren<PlayerController>()[0];
    }

    // Update is called once per frame
    void Update()
    {
        if (pc.lost)
        {
            gameObject.GetComponent<Image>().sprite = sprites[1];
        }

        // happy lasts a single frame because PlayerController clears it in LateUpdate, so each
        // cleared obstacle triggers one switch.
        if (pc.happy)
        {
            happySprite();
        }
    }

    void happySprite()
    { 
        gameObject.GetComponent<Image>().sprite = sprites[2];
        Invoke("returntoNeutral", 0.75f);
    }

    void returntoNeutral()
    {
        gameObject.GetComponent<Image>().sprite = sprites[0];
    }
}

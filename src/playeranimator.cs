/*
 * Animates the selected character's frames and forwards this object's 2D collision and trigger
 * events to the PlayerController with SendMessage, where onCEnter, onTEnter and onTExit handle
 * them. PlayerController.Reset starts the switchSprite chain, which reschedules itself every speed
 * seconds until the player loses. The object deactivates itself whenever CharSelect loads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerAnimator : MonoBehaviour
{
    public Sprite[] sprites;
    private int i;
    public SpriteRenderer sr;
    public float speed;
    public PlayerController pc;

    private void OnEnable()
    {
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }

    void OnDisable()
    {
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }
    void Start()
    {
        i = 0;
    }

    void OnLevelFinishedLoading(Scene loadedScene, LoadSceneMode mode)
    {
        if (SceneManager.GetActiveScene().name == "CharSelect")
        {
            this.gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
    }
    
    void switchSprite()
    {
        // After a loss the chain is not rescheduled, so the current frame stays until Reset
        // restarts it.
        if (!pc.lost)
        {
            if (i < sprites.Length)
            {
                sr.sprite = sprites[i];
            }
            else
            {
                // Past the last index it wraps to 0; with four frames it shows 0, 1, 2, 3, 0, and
                // so on.
                i = 0;
                sr.sprite = sprites[i];
            }

            i++;
            Invoke("switchSprite", speed);
        }
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        pc.SendMessage("onCEnter", other);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        pc.SendMessage("onTEnter", other);
    }

    void OnTriggerExit2D(Collider2D other)
    {
        pc.SendMessage("onTExit", other);
    }
}

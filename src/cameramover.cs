/*
 * Scrolls the camera left by speed units every frame and speeds it up every increaseRate seconds.
 * Each load of Main resets the speed and restarts the speed-up chain. pause halts movement for 0.8
 * seconds after a loss and then hides the listed sprites.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CameraMover : MonoBehaviour
{
    private Transform t;
    private float speed;
    public float increaseRate;
    public PlayerController pc;
    public GameObject[] sprites;
    private bool stop;
    private bool cont;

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
        t = this.gameObject.transform;
        speed = 0.09f;
        increaseRate = 5f;
    }

    void OnLevelFinishedLoading(Scene loadedScene, LoadSceneMode mode)
    {
        if (SceneManager.GetActiveScene().name == "Main")
        {
            Reset();
            Invoke("increaseSpeed", increaseRate);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!stop)
        {
            // The step is per frame and not scaled by Time.deltaTime, so at 60 fps a speed of 0.09
            // gives 5.4 units per second.
            t.position = new Vector3(t.position.x - speed, t.position.y, t.position.z);
        }
    }

    void pause()
    {
        stop = true;
        // CancelInvoke ends the increaseSpeed chain, and continueMoving does not restart it, so
        // speed stays at 0.09 until Main loads again.
        CancelInvoke();
        speed = 0.09f;
        increaseRate = 5f;
        Invoke("continueMoving", 0.8f);
    }

    void Reset()
    {
        speed = 0.09f;
        increaseRate = 5f;
        stop = false;
        CancelInvoke();
    }

    void continueMoving()
    {
        stop = false;
        foreach (GameObject sprite in sprites)
        {
            sprite.SetActive(false);
        }
    }

    void increaseSpeed()
    {
        // Speed grows by 0.005 per step; at the default 5-second rate, 0.09 becomes 0.14 after 50
        // seconds.
        speed += 0.005f;
        Invoke("increaseSpeed", increaseRate);
    }
}

/*
 * Holds the player's run state: jumping, scoring, powerup shields, losing, and per-character and
 * overall bests, kept in public fields that the UI, camera and spawner read. Physics events reach
 * it from the active character sprite's PlayerAnimator through SendMessage. A point is scored on
 * leaving a clear trigger. An obstacle ends the run unless powerups are held; while they are,
 * obstacle colliders become triggers and each pass-through spends one. Each load of Main resets
 * the run and the jump-weakening timer.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerController : MonoBehaviour
{
    private Rigidbody2D rb;
    public bool lost;
    public bool happy;
    public bool upgained;
    public bool uplost;
    public AudioSource success;
    public AudioSource jump;
    public AudioSource lose;
    public AudioSource powerup;
    public int count;

    public int best;
    public static int[] charbests; //best with each character
    public int prevbest; //best from last game

    public int powerupcount;
    public int tokencount;
    public GameObject maincam;
    private float increaserate;
    private float forcespeed;
    private float startspeed;
    public GameObject[] sprites;

    public bool atgas;
    public bool leavegas;

    private GameObject[] obs;
    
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
        // Recreated whenever Start runs, with one slot for each of the six characters.
        charbests = new int[6];
        // Gravity stronger than the default, which together with the 13.2 impulse sets how high
        // and how long a jump is.
        Physics2D.gravity = new Vector2(0,-25);
        rb = gameObject.GetComponent<Rigidbody2D>();
        increaserate = maincam.GetComponent<CameraMover>().increaseRate;
        startspeed = 13.2f;
        forcespeed = startspeed;
        happy = false;
        count = 0;
        best = 0;
        prevbest = 0;
        powerupcount = 0;
        tokencount = 0;
        upgained = false;
        uplost = false;
        atgas = false;
        leavegas = false;
        Invoke("lessenJump", 5);
    }

    void OnLevelFinishedLoading(Scene loadedScene, LoadSceneMode mode)
    {
        // The full jump impulse is restored on every scene load, not only on loads of Main.
        forcespeed = startspeed;
        if (SceneManager.GetActiveScene().name == "Main")
        {
            Reset();
            // The weakening starts again with the full impulse.
            CancelInvoke("lessenJump");
            Invoke("lessenJump", 5);
        }
        else if (SceneManager.GetActiveScene().name == "GasStation")
        {
            // The body is kinematic at the gas station so gravity does not move the player; Reset
            // turns physics back on.
            rb.isKinematic = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        obs = GameObject.FindGameObjectsWithTag("obstacle");
        // While any powerup is held, every obstacle's polygon collider becomes a trigger, so the
        // player passes through and onTExit runs instead of onCEnter. This is applied every frame
        // so newly spawned obstacles are included.
        if (powerupcount > 0) 
        {
            foreach (GameObject t in obs)
            {
                if (t.GetComponent<PolygonCollider2D>() != null)
                {
                    t.GetComponent<PolygonCollider2D>().isTrigger = true;
                }
            }
        }
        else
        {
            foreach (GameObject t in obs)
            {
                if (t.GetComponent<PolygonCollider2D>() != null)
                {
                    t.GetComponent<PolygonCollider2D>().isTrigger = false;
                }
            }
        }
        if (Input.GetKeyDown("space"))
        {
            Jump();
        }

        if (Input.GetKeyDown("q"))
        {
            // From the gas station, Q returns to Main. Anywhere else it counts as a loss and
            // returns to character select.
            if (SceneManager.GetActiveScene().name == "GasStation")
            {
                RadioController.radioactive = true;
                Reset();
                SceneManager.LoadScene("Main");
            }
            else
            {
                lost = true;
                SceneManager.LoadScene("CharSelect");
                RadioController.radioactive = true;
                Reset();
            }
        }

        // Enter restarts only after a loss, and never from the gas station.
        if (Input.GetKeyDown("return") && lost)
        {
            if (SceneManager.GetActiveScene().name != "GasStation")
            {
                SceneManager.LoadScene("Main");
                maincam.GetComponent<CameraMover>().SendMessage("Reset");
                Reset();
            }
        }
    }

    /// <summary>
    /// happy and upgained are one-frame signals: they are set in callbacks or Update and cleared
    /// here after every Update has run, so readers in Update see each one once.
    /// </summary>
    void LateUpdate()
    {
        happy = false;
        upgained = false;
    }
    
    void Jump()
    {
        if (!lost)
        {
            if (SceneManager.GetActiveScene().name == "Main")
            {
                // A near-zero vertical velocity serves as the grounded test.
                if (Mathf.Abs(rb.velocity.y) < 0.1f)
                {
                    rb.AddForce(new Vector2(0, forcespeed), ForceMode2D.Impulse);
                    jump.Play();
                }
            }
            
        }
    }

    void lessenJump()
    {
        // The impulse drops by 0.08 every 5 seconds and stops once it is below 11.2, about 25
        // steps or two minutes from 13.2.
        if (forcespeed >= 11.2f)
        {
            forcespeed -= 0.08f;
            Invoke("lessenJump", 5);
        }
    }

    void onCEnter(Collision2D other)
    {
        if (other.gameObject.CompareTag("ground"))
        {
            // Holding space on landing jumps again without a new key press.
            if (Input.GetKey("space"))
            {
                Jump();
            }
        }
        else if (other.gameObject.CompareTag("obstacle"))
        {
            // Loss handling happens once per run: pause the camera, play the sound, update the
            // character best, and copy the old best into prevbest for MainSceneManager's record
            // check.
            if (!lost)
            {
                lost = true;
                maincam.GetComponent<CameraMover>().SendMessage("pause");
                lose.Play();
                if (count > charbests[MenuMouseOverScript.selection])
                {
                    charbests[MenuMouseOverScript.selection] = count;
                }

                prevbest = best;
            }
            // A record raises best and grants one token; for example, best 7 and count 9 give best
            // 9 with prevbest 7.
            if (count > best)
            {
                best = count;
                tokencount ++;
                //new high score - add a token
            }
        }
    }

    void onTEnter(Collider2D other)
    {
        if (other.gameObject.CompareTag("powerup"))
        {
            other.gameObject.SetActive(false);
            powerup.Play();
            powerupcount += 1;
            upgained = true;
        }
        else if (other.gameObject.CompareTag("gas")) {
            atgas = true;
            leavegas = false;
        }
    }

    void onTExit(Collider2D other)
    {  
        if (other.gameObject.CompareTag("clear"))
        {
            // A clear trigger scores unless the player has just passed through an obstacle on a
            // powerup. In that case uplost suppresses this one point and is then cleared.
            if (!uplost)
            {
                happy = true;
                success.Play();
                count++;
            }

            uplost = false;
        }
        else if (other.gameObject.CompareTag("obstacle"))
        {
            // Obstacles act as triggers only while powerups are held, so each pass-through costs
            // one powerup.
            powerupcount -= 1;
            lose.Play();
            uplost = true;
        }
        else if (other.gameObject.CompareTag("gas")) {
            atgas = false;
            leavegas = true;
        }
    }

    void Reset()
    {
       lost = false;
       count = 0;
       powerupcount = 0;
       // Only the selected character's sprite is activated. It is sent CancelInvoke before
       // switchSprite starts its animation chain again.
       GameObject s = sprites[MenuMouseOverScript.selection];
       s.SetActive(true);
       s.SendMessage("CancelInvoke");
       s.GetComponent<PlayerAnimator>().SendMessage("switchSprite");
       // Fixed start position relative to the parent, with rotation cleared.
       gameObject.transform.localPosition = new Vector3(2.5f, -1.44f, 5.0f);
       gameObject.transform.rotation = Quaternion.identity;
       rb.isKinematic = false;
    }
}

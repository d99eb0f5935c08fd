/*
 * Spawns obstacles and powerups ahead of the player on Invoke chains that reschedule themselves.
 * Start begins three chains: obstacles after 3 seconds, powerups after 10, and difficulty steps
 * after 5. The two spawn chains stop rescheduling once the player's lost flag is set. Each
 * obstacle lands further left than the previous one, at least spacing and at most xrange units
 * beyond it.
 */
using UnityEngine;

public class ObstacleSpawner : MonoBehaviour
{
    private CameraMover cm;
    public GameObject[] obstacles;
    public GameObject powerup;

    private GameObject player;

    private Vector3 xspot;

    private float prevXvalue;
    private float xvalue;
    
    private float spawnSpeed;
    private float xrange;
    private float spacing;

    private bool starty;
    private bool losty;
    private bool TESTING;

    void Start() 
    {
        cm = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraMover>();
        starty = true;
        player = GameObject.FindGameObjectWithTag("Player");
        losty = player.GetComponent<PlayerController>().lost;
        spawnSpeed = 1.5f;
        xrange = 15f;
        spacing = 5.3f;
        TESTING = false;
        if (!TESTING)
        {
            Invoke("spawnObstacles", 3f);
        }

        Invoke("spawnPowerUps", 10f);
        Invoke("increaseSpeed", 5);
    }

    // Update is called once per frame
    void Update()
    {
    }

    void spawnObstacles()
    {
        if (starty)
        {
            // On the first call, the chain begins 10 units left of the player.
            prevXvalue = player.transform.position.x - 10;
            starty = false;
        }

        losty = player.GetComponent<PlayerController>().lost;
        if (!losty)
        {
            float lowerrange = prevXvalue-xrange;
            bool ok = false;

            while (!ok)
            {
                // Samples are redrawn until they are far enough away. With prevXvalue -10, the
                // range is -25 to -10, and only values at or below -15.3 are kept. xrange grows
                // faster than spacing, so acceptable values always exist.
                xvalue = Random.Range(prevXvalue, lowerrange);
                if (Mathf.Abs(prevXvalue - xvalue) >= spacing)
                {
                    ok = true;
                }
                else
                {
                    ok = false;
                }
            }
            
            // The integer Range excludes its upper bound, so index 0, 1 or 2 is chosen.
            int obstacleType = Random.Range(0, 3);
            var toSpawn = obstacles[obstacleType];
            prevXvalue = xvalue;
            Instantiate(toSpawn, new Vector3(xvalue, -1.20f, 0), Quaternion.identity);
            Invoke("spawnObstacles", spawnSpeed);
        }
    }

    void increaseSpeed()
    {
        // Each step shortens the interval by 0.02 s, widens the range by 0.4 and raises the
        // minimum gap by 0.3. After 10 steps, obstacles come every 1.3 s, within 19 units, at
        // least 8.3 apart. Steps follow the camera's current increaseRate.
        spawnSpeed -= 0.02f;
        xrange += 0.4f;
        spacing += 0.3f;
        Invoke("increaseSpeed", cm.increaseRate);
    } 

    void spawnPowerUps()
    {
        losty = player.GetComponent<PlayerController>().lost;
        if (!losty)
        {
            // Powerups appear 10 to 40 units left of the player, ahead of the leftward scroll, at
            // heights 0.5 to 1.3, every 15 seconds.
            float upperbound = player.transform.position.x - 10;
            float lowerbound = player.transform.position.x - 40;

            float xvalue = Random.Range(upperbound, lowerbound);

            float yvalue = Random.Range(0.5f, 1.3f);

            Instantiate(powerup, new Vector3(xvalue, yvalue, 0.0f), Quaternion.identity);
            Invoke("spawnPowerUps", 15f);
        }
    }
}

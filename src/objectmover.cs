/*
 * Has two modes chosen by ispowerup. With it set, the object grows by half once its linked powerup
 * is deactivated. Otherwise, while active, it pulls the linked object toward (288, 87) over 0.7
 * seconds.
 */
using UnityEngine;

public class ObjectMover : MonoBehaviour
{
    public GameObject powerup;
    private bool moved;
    public bool ispowerup;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (ispowerup)
        {
            if (!powerup.activeSelf && !moved)
            {
                // moved makes the 1.5× growth happen once; for example, a scale of 2 becomes 3.
                moved = true;
                gameObject.transform.localScale = new Vector3(gameObject.transform.localScale.x * 1.5f,gameObject.transform.localScale.y * 1.5f, gameObject.transform.localScale.z * 1.5f);
            }
        }
        else
        {
            if (gameObject.activeSelf)
            {
                // Runs on every active frame, starting a new MoveToPosition coroutine each time.
                StartCoroutine(WindowMover.MoveToPosition(powerup.transform, new Vector3(288,87,powerup.transform.position.z),0.7f));
            }
        }
    }
}

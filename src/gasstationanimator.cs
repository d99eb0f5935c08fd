using UnityEngine;

public class GasStationAnimator : MonoBehaviour
{
    public GameObject lightup;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// The light is on only while a Player-tagged collider is inside this trigger.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            lightup.SetActive(true);
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            lightup.SetActive(false);
        }
    }
}

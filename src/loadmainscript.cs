using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadMainScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Enter starts Main only once a character has been chosen.
        if (Input.GetKeyDown("return") && MenuMouseOverScript.selected)
        {
            SceneManager.LoadScene("Main");
        }
    }
}

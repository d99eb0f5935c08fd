using UnityEngine;

public class CharSceneManager : MonoBehaviour
{
    public GameObject glass;
    public AudioSource windowup;
    // Start is called before the first frame update
    void Start()
    {
        // From any scene but Menu, the glass starts 430 units lower and rises back to the origin
        // over 3.4 seconds.
        if (DontDestroyScript.prevscene != "Menu")
        {
            windowup.Play();
            glass.transform.localPosition = new Vector3(glass.transform.localPosition.x,
                glass.transform.localPosition.y - 430, glass.transform.localPosition.z);
            StartCoroutine(WindowMover.MoveToPosition(glass.transform, new Vector3(0,0,0),3.4f));
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown("q"))
        {
            Application.Quit();
        }
    }
}

/*
 * Keeps the listed objects alive across scene loads, fades the menu music in at start, and records
 * the current and previous scene names after each load. CharSceneManager reads prevscene to tell
 * how its scene was reached. Loading Main fades the menu music out over one second.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DontDestroyScript : MonoBehaviour
{
    public GameObject[] dontdestroy;
    public GameObject player;
    public AudioSource menuaudio;
    public static string currscene;
    public static string prevscene;

    private GameObject cam;

    private void OnEnable()
    {
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }

    void OnDisable()
    {
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(AudioController.FadeIn(menuaudio, 2.5f,0.4f));
        foreach (GameObject g in dontdestroy)
        {
            DontDestroyOnLoad(g);
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnLevelFinishedLoading(Scene loadedScene, LoadSceneMode mode)
    {
        // prevscene has to be copied before currscene is overwritten, or both would hold the new
        // name.
        prevscene = currscene;
        currscene = SceneManager.GetActiveScene().name;
        if (SceneManager.GetActiveScene().name == "Main")
        {
            StartCoroutine(AudioController.FadeOut(menuaudio, 1f));
        }
    }
}

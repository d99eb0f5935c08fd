/*
 * Handles menu and character-select buttons: the hover outline, toggling the credits, the intro
 * sequence after Play, and picking a character. The Play path chains Invoke calls from OnPlay
 * through OnPlay1, OnPlay2 and OnPlay3 to gotoSelect, about 9.4 seconds in all (0.4 + 2.0 + 3.5 +
 * 3.5). Select writes selectionID into the static fields that PlayerController, MainSceneManager
 * and LoadMainScript read. It then lowers the glass and loads Main when the 3.4-second move ends.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuMouseOverScript : MonoBehaviour
{
    public GameObject outline;
    public GameObject confirmText;
    public static bool selected;
    public static int selection;
    //for character select
    public GameObject glass;
    public AudioSource window;
    public int selectionID;
    public Image kid;
    public GameObject[] titletext;
    public Text voice;
    public Sprite surprise;
    public Sprite eyesopen;

    private bool TESTING;

    public GameObject[] titles;
    public GameObject[] credits;

    void Start()
    {
        // Each instance clears the shared statics in its Start, so any earlier choice is forgotten
        // when the scene loads.
        selected = false;
        selection = 0;
        TESTING = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Once a choice is made, every button whose selectionID differs hides itself, so only the
        // chosen one remains.
        if (selected && selection != selectionID)
        {
            gameObject.SetActive(false);
        }
    }
    
    void OnPlay()
    {
        if (TESTING)
        {
            Invoke("gotoSelect",0.1f);
        }
        else
        {
            GameObject.Find("HonkSound").GetComponent<AudioSource>().Play();
            foreach (GameObject t in titletext)
            {
                t.SetActive(false);
            }
            gameObject.SetActive(false);
            Invoke("OnPlay1", 0.4f);
        }

    }

    void OnPlay1()
    {
        kid.sprite = surprise;
        Invoke("OnPlay2", 2.0f);
    }

    void OnPlay2()
    {
        voice.text = "Oh, I fell asleep? I wonder where we are now...";
        kid.sprite = eyesopen;
        Invoke("OnPlay3", 3.5f);
    }

    void OnPlay3()
    {
        voice.text = "I guess I'll look out the window for awhile.";
        Invoke("gotoSelect",3.5f);
    }

    void LoadMain()
    {
        SceneManager.LoadScene("Main");
    }

    void Outline()
    {
        outline.SetActive(true);
    }

    void NoOutline()
    {
        // The outline stays on after a selection so the chosen character remains highlighted.
        if (!selected)
        {
            outline.SetActive(false);
        }
    }

    void showCredits()
    {
        foreach (GameObject c in credits)
        {
            c.SetActive(true);
        }
        foreach (GameObject t in titles)
        {
            t.SetActive(false);
        }
    }

    void hideCredits()
    {
        foreach (GameObject t in titles)
        {
            t.SetActive(true);
        }
        foreach (GameObject c in credits)
        {
            c.SetActive(false);
        }
    }

    void Select()
    {
        // The glass move and the LoadMain delay both last 3.4 seconds, so the scene changes as the
        // glass reaches its end position.
        StartCoroutine(WindowMover.MoveToPosition(glass.transform, new Vector3(0,-420,0),3.4f));
        window.Play();
        selected = true;
        selection = selectionID;
        Invoke("LoadMain", 3.4f);
    }

    void gotoSelect()
    {
        SceneManager.LoadScene("CharSelect");
    }
    
}

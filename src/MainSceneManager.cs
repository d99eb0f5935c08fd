/*
 * Drives the in-run UI. Each frame it copies the PlayerController's counters into text fields,
 * steps the instruction line through a short tutorial, offers the gas station stop, and builds the
 * lose screen once per loss. It only reads the player's state, and the G key loads GasStation
 * while pc.atgas is set.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainSceneManager : MonoBehaviour
{
    private PlayerController pc;
    private GameObject cam;
    public Text finalcount;
    public Text charcount;
    public Text bestcount;
    public Text counter;
    public Text powerupcounter;
    public Text tokencounter;
    public GameObject instructions;
    public GameObject losescreen;
    public Text entertext;
    public Text esctext;
    /// <summary>
    /// Stays zero until R is pressed. Because it is static it survives reloads of Main, so the
    /// tutorial does not repeat.
    /// </summary>
    public static int first;
    private Color white;
    private Color purple;
    private string[] charnames;

    public GameObject plusone;

    private bool showing;

    // Start is called before the first frame update
    void Start()
    {
        // Indexed by MenuMouseOverScript.selection, the same index PlayerController.charbests
        // uses, so this order has to match the character selection IDs.
        charnames = new string[6];
        charnames[0] = "runner";
        charnames[1] = "sk8er";
        charnames[2] = "horsey";
        charnames[3] = "kitty";
        charnames[4] = "Kirby";
        charnames[5] = "dino";
        showing = false;
        if (first == 0)
        {
            instructions.GetComponent<Text>().text = "[SPACE] jump";
        }
        cam = GameObject.FindGameObjectWithTag("MainCamera");
        // Takes the first PlayerController under the main camera; indexing the empty array throws
        // if there is none.
        pc = cam.GetComponentsInChildren<PlayerController>()[0];
        purple = new Color(1, 0, 0.2245f);
        white = new Color(1, 1, 1);
    }

    // Update is called once per frame
    void Update()
    {
        counter.text = pc.count.ToString();
        powerupcounter.text = pc.powerupcount.ToString();
        tokencounter.text = pc.tokencount.ToString();
        // Tutorial steps: the first jump swaps the space hint for the radio hint, and R clears the
        // line and ends the tutorial for the session.
        if (Input.GetKeyDown("space") && first == 0)
        {
            instructions.GetComponent<Text>().text = "[R] change the radio station";
        }

        if (Input.GetKeyDown("r"))
        {
            instructions.GetComponent<Text>().text = "";
            first = 1;
        }

        if (Input.GetKeyDown("g") && pc.atgas)
        {
            SceneManager.LoadScene("GasStation");
        }

        // showing is cleared only in Start, so the lose screen is built once even though pc.lost
        // stays true for many frames.
        if (pc.lost && !showing)
        {
            // On a loss, PlayerController copies the old best into prevbest and then raises best,
            // so best > prevbest means this run set a record.
            if (pc.best > pc.prevbest)
            {
                DisplayCount();
                plusone.SetActive(true);
                Invoke("hidePlus",0.7f);
                entertext.text = "You have a new high score! +1 snack token";
                entertext.color = purple;
                esctext.text = "[ENTER] play again/[Q] new character";
            }
            else
            {
                DisplayCount();
                entertext.text = "[ENTER] play again";
                entertext.color = white;
                esctext.text = "[Q] select new character";
            }

            showing = true;
        }
    
        // The gas prompt only fills an empty line, so tutorial text is not overwritten. Leaving
        // the station clears whatever is shown.
        if (pc.atgas)
        {
            if (instructions.GetComponent<Text>().text == "")
            {
                instructions.GetComponent<Text>().text = "[G] stop at gas station";
            }
        }
        else if (pc.leavegas)
        {
            instructions.GetComponent<Text>().text = "";
        }
    }

    private void DisplayCount()
    {
        losescreen.SetActive(true);
        finalcount.text = "Obstacles cleared: " + pc.count.ToString();
        // The per-character best is read from the static charbests array at the current selection
        // index.
        charcount.text = "Best with " + charnames[MenuMouseOverScript.selection] + ": " +
                              PlayerController.charbests[MenuMouseOverScript.selection].ToString(); 
        bestcount.text = "Best overall: " + pc.best.ToString();
    }

    private void hidePlus()
    {
        plusone.SetActive(false);
    }
}

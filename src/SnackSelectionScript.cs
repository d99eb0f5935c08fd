/*
 * Drives the gas stop interactions: ShowSnack and HideSnack set hover flags, and Enter acts on the
 * hovered snack, restroom or attendant. Buying a snack walks a shared three-step state: pay and
 * eat, offer a choice, then reset for another pick.
 */
using UnityEngine;
using UnityEngine.UI;

public class SnackSelectionScript : MonoBehaviour
{
	//bathroom assets
	public bool bathroom;
	public bool attendant;
	public GameObject snacksprite;
	public GameObject snacktext;
	public string snackname;
	private Text snacktxt;
	public GameObject speechbubble;
	bool mouseover = false;
	/// <summary>
	/// Static, so once any snack is picked, hovering other snacks shows nothing until state 2
	/// clears it.
	/// </summary>
	static bool snackpicked = false;
	public static int state = 0;

	bool bathover = false, attover = false;

	public int cost;

	// Start is called before the first frame update
	void Start()
    {
		snacktxt = snacktext.GetComponent<Text>();
		// Reset on each start because the static value outlives the scene.
		state = 0;
	}

    // Update is called once per frame
    void Update()
    {
		if (Input.GetKeyDown("return"))
		{
			if (mouseover) {
				switch(state) {
					case 0:
						if (cost > GameObject.Find("PlayerBody").GetComponent<PlayerController>().tokencount) {
							snacktxt.text = "You cannot afford " + snackname + ". :(";
							// Offsets the increment below, so state stays 0 and the player can try
							// again.
							state--;
						}
						else {
						snackpicked = true;
						snacktxt.text = "You eat a delicious " + snackname + " and briefly know true joy. [ENTER]";
						speechbubble.SetActive(true);
						GameObject.Find("PlayerBody").GetComponent<PlayerController>().tokencount -= cost;
						}
						break;
					case 1:
						snacktxt.text = "[ENTER] pick other snack/[Q] get back in the car";
						break;
					case 2:
						snackpicked = false;
						snacktxt.text = "Mouseover sparkles to pick a snack.";
						// Becomes 0 after the increment, back to the first step.
						state = -1;
						break;
				}
				state += 1;
			} else if (bathover) {
				snacktxt.text = "Whew, much better.";
			}  else if (attover) {
				snacktxt.text = "What a friendly attendant!";
				speechbubble.SetActive(true);
			}
		}
	}

	void ShowSnack() {
		if (bathroom == true) {
			snacktxt.text = "[ENTER] use restroom";
			bathover = true;
		} else if (attendant == true) {
			snacktxt.text = "[ENTER] talk to attendant";
			attover = true;
		} else if (snackpicked == false) {
			snacksprite.SetActive(true);
			snacktxt.text = "[ENTER] pick " + snackname;
			mouseover = true;
		}
	}

	void HideSnack() {
		if (bathroom == true) {
			snacktxt.text = "Mouseover sparkles to pick a snack.";
			bathover = false;
		} else if (attendant == true) {
			snacktxt.text = "Mouseover sparkles to pick a snack.";
			speechbubble.SetActive(false);
			attover = false;
		} else if (snackpicked == false) {
			snacksprite.SetActive(false);
			snacktxt.text = "Mouseover sparkles to pick a snack.";
			mouseover = false;
		}
	}
}

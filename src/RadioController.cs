/*
 * Cycles a four-station car radio across scene loads, fading stations with AudioController
 * coroutines and showing a matching sprite. On each scene load it re-finds the audio sources,
 * mutes the radio at the gas stop, resumes the prior station when leaving it, and turns the radio
 * on the first time Main loads; R steps to the next station.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class RadioController : MonoBehaviour {

	public Sprite[] radiosprites;

	AudioSource[] radiosounds;

	GameObject rdisplayobject;

	Image rdisplayimage;

	public int i;

	public static bool radioactive;

	void OnEnable() {
		SceneManager.sceneLoaded += OnLevelFinishedLoading;
	}

	void OnDisable() {
		SceneManager.sceneLoaded -= OnLevelFinishedLoading;
	}
	void findRadio() {
		radiosounds[0] = GameObject.Find("Off").GetComponent<AudioSource>();
		radiosounds[1] = GameObject.Find("Radio2").GetComponent<AudioSource>();
		radiosounds[2] = GameObject.Find("Schivelbusch").GetComponent<AudioSource>();
		radiosounds[3] = GameObject.Find("Radio3").GetComponent<AudioSource>();
		rdisplayobject = GameObject.Find("RadioText");
	}

	// Use this for initialization
	void Awake () {
		radioactive = false;
		radiosounds = new AudioSource[4];
		// i is the index of the station played next; starting at 2 matches Radio2, index 1, fading
		// in on Main.
		i = 2;
	}

	void OnLevelFinishedLoading(Scene loadedScene, LoadSceneMode mode) {
		findRadio();

		Scene scene = SceneManager.GetActiveScene();

		AudioSource ms = GameObject.Find("GasStationAudio").GetComponent<AudioSource>();
		if (scene.name == "GasStation") {
			foreach (AudioSource x in radiosounds) {
				x.volume = 0f;
			}
			StartCoroutine(AudioController.FadeIn(ms, 1.5f, 1f));
		} else {
			if (ms.volume != 0f) {
				// Leaving the gas stop: step i back one, with 0 wrapping to 3, so switchRadio
				// replays the station that was on; for example 3 becomes 2, station 2 plays, and i
				// is 3 again.
				if (i > 0) {
					i -= 1;
				} else {
					i = 3;
				}
				switchRadio();
				StartCoroutine(AudioController.FadeOut(ms, 1f));
			}
			if (radioactive) {
				rdisplayobject = GameObject.Find("RadioText");
				rdisplayimage = rdisplayobject.GetComponent<Image>();
				// i points one past the playing station, so show sprite i-1, with 0 meaning
				// station 3.
				if (i == 0) {
					rdisplayimage.sprite = radiosprites[3];
				} else {
					rdisplayimage.sprite = radiosprites[i - 1];
				}
			}
		}
		if (scene.name == "Main" && radioactive == false) {
			StartCoroutine(AudioController.FadeIn(GameObject.Find("Radio2").GetComponent<AudioSource>(), 1.5f, 1f));
			radioactive = true;
		}
	}

    // Update is called once per frame
    void Update () {
		// Not at the gas stop, which has no radio display. A fade of the gas track that switchRadio
		// cancels starts again.
		if (Input.GetKeyDown("r") && radioactive && SceneManager.GetActiveScene().name != "GasStation")
		{
			switchRadio();
			StartCoroutine(AudioController.FadeOut(GameObject.Find("GasStationAudio").GetComponent<AudioSource>(), 1f));
		}
	}

	void switchRadio() {
		// Stops running fades, including any on the gas track, before starting new ones.
		StopAllCoroutines();
		findRadio();
		foreach (AudioSource x in radiosounds) {
			StartCoroutine(AudioController.FadeOut(x, 0.5f));
		}
		StartCoroutine(AudioController.FadeIn(radiosounds[i], 0.5f, 1f));
		rdisplayimage = rdisplayobject.GetComponent<Image>();
		rdisplayimage.sprite = radiosprites[i];
		if (i < 3) {
			i += 1;
		} else {
			i = 0;
		}
	}
}

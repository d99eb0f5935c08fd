/*
 * When a scene starts with the radio already on, activates this object and all its children,
 * inactive ones included, and sets the RadioText sprite from the controller's index.
 */
using UnityEngine;
using UnityEngine.UI;

public class RadioImageTurnOn : MonoBehaviour {
    void Awake()
    {
        RadioController radiocontroller = GameObject.Find("Audio").GetComponent<RadioController>();
        if (RadioController.radioactive) {
            Transform[] ts = gameObject.GetComponentsInChildren<Transform>(true);
            foreach (Transform t in ts) {
                t.gameObject.SetActive(true);
            }
            Image img = GameObject.Find("RadioText").GetComponent<Image>();
            img.sprite = radiocontroller.radiosprites[radiocontroller.i];
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}

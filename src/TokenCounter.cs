using UnityEngine;
using UnityEngine.UI;

public class TokenCounter : MonoBehaviour {

	/// <summary>
	/// Rewritten every frame, so any token change shows on the next frame. Needs PlayerBody present
	/// at Start.
	/// </summary>
	Text count;
	PlayerController pc;

	// Use this for initialization
	void Start () {
		count = gameObject.GetComponent<Text>();
		pc = GameObject.Find("PlayerBody").GetComponent<PlayerController>();
	}
	
	// Update is called once per frame
	void Update () {
		count.text = pc.tokencount.ToString();
	}
}

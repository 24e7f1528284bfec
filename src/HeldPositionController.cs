/*
 * Carries the letter GameController found under the cursor. Once grab is set, the next Update
 * marks the letter's colour and sets holding here and on the parent GameController. From then on
 * it keeps moving the letter onto this object, which GameController moves to the mouse.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeldPositionController : MonoBehaviour {
	public GameObject mail;
	public LayerMask interactableMask;
	public bool grab = false;
	public bool holding = false;
	private float grabTime = .1f;
	private GameObject gController;
	public bool white = false;
	public bool orange = false;
	public bool purple = false;
	public bool yellow = false;
	public bool blue = false;
	public bool red = false;
	public bool green = false;

	// Use this for initialization
	void Awake () {
		// This object must sit under the one that has GameController.
		gController = transform.parent.gameObject;
	}
	
	// Update is called once per frame
	void Update () {
		if (holding){
			mail.transform.position = transform.position;
		}
		if (grab){
			if (mail.tag == "White"){
				white = true;
			} else if (mail.tag == "Orange"){
				orange = true;
			} else if (mail.tag == "Yellow"){
				yellow = true;
			} else if (mail.tag == "Green"){
				green = true;
			} else if (mail.tag == "Blue"){
				blue = true;
			} else if (mail.tag == "Red"){
				red = true;
			} else if (mail.tag == "Purple"){
				purple = true;
			}
			gController.GetComponent<GameController>().holding = true;
			holding = true;
			grab = false;
	}
}
}

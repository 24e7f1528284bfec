/*
 * Ends a letter's life by delivery or by timing out. Dropping the held house letter into a layer-9
 * trigger with the same tag releases it, scores a point and hides it on the next Update. An
 * undelivered letter instead counts down timeTillDeath and, at zero, sets GameController.stop,
 * ending the round.
 */
using UnityEngine.UI;
using UnityEngine;

public class MailController : MonoBehaviour {	
	private GameObject heldPos;
	private GameObject gController;
	public bool houseMail = false;
	public bool shipMail = false;
	public bool carMail = false;
	public bool delivered = false;
	public float timeTillDeath = 3;

	void Start () {
		gController = GameObject.FindGameObjectWithTag("GameController").gameObject;
		heldPos = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>().heldPos.gameObject;
	}

	void OnTriggerEnter2D(Collider2D other){
		if (houseMail && heldPos.GetComponent<HeldPositionController>().mail == gameObject && other.gameObject.layer == 9 && other.tag == tag){
			heldPos.GetComponent<HeldPositionController>().mail = null;
			gController.GetComponent<GameController>().holding = false;
			heldPos.GetComponent<HeldPositionController>().holding = false;
			gController.GetComponent<GameController>().score ++;
			gController.GetComponent<GameController>().UpdateScore();
			delivered = true;
		} else if (shipMail && other.gameObject.layer == 10 && other.tag == tag){

		} else if (carMail && other.gameObject.layer == 11 && other.tag == tag){

		}

	}
	
	// Update is called once per frame
	void Update () {
		if (!delivered) {
			// The countdown also runs while the letter is held, so with the default 3 it must
			// reach its house within three seconds of appearing.
			timeTillDeath -= Time.deltaTime;
			if (timeTillDeath <= 0){
				gController.GetComponent<GameController>().stop = true;
			}
		}
		else {
			gameObject.SetActive(false);
		}
	}
}

/*
 * Runs a round: Randomize places coloured houses and clouds and chooses which letters may appear,
 * Update spawns those letters on a shrinking timer, and FixedUpdate lets a click pick one up
 * through the "Held Position" child. The public holding flag is shared with
 * HeldPositionController, MailController and DisruptorController, which set and clear it.
 * MailController sets stop when a letter times out, and Update then shows the restart controls.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine;
 

public class GameController : MonoBehaviour {
	public int score;
    public int time;
    

	public LayerMask interactable;
	private float spawnX;
	private float spawnY;
	public bool stop = false;
	public bool play = false;
	public int numberOfLocations = 3;
	public bool randomize = true;
	public float distanceX = 8;
	public float distanceY = 13;
	private float timeTillMailO;
	public float timeTillMail = 3;
	/// <summary>
	/// mail and houses are filled in matching colour order, so the same index names a letter and
	/// its house.
	/// </summary>
	public List <GameObject> mail = new List <GameObject>();
	public List <GameObject> usableMail = new List <GameObject>();
	public List <GameObject> houses = new List <GameObject>();
	[Tooltip("White Mail")]
	public GameObject mailW;
	[Tooltip("Blue Mail")]
	public GameObject mailB;
	[Tooltip("Yellow Mail")]
	public GameObject mailY;
	[Tooltip("Red Mail")]
	public GameObject mailR;
	[Tooltip("Purple Mail")]
	public GameObject mailP;
	[Tooltip("Orange Mail")]
	public GameObject mailO;
	[Tooltip("Green Mail")]
	public GameObject mailG;

	public GameObject houseW;
	public GameObject houseB;
	public GameObject houseY;
	public GameObject houseR;
	public GameObject houseP;
	public GameObject houseO;
	public GameObject houseG;
	public GameObject cloud;

	private int randomMailNumber;
	private int randomHouseNumber;
	private int randomBoatNumber;
	private int randomCarNumber;

	public bool holding = false;
	public GameObject heldPos;
	public LayerMask heldPosMask;

	private GameObject topMenu;
	private bool clicked;
	private Button restartButton;

	void Awake(){
		heldPos = transform.Find("Held Position").gameObject;
		timeTillMailO = timeTillMail;
		topMenu = transform.Find("Top Menu").gameObject;
		restartButton = topMenu.transform.Find("Restart").GetComponent<Button>();
		// The restart button and its label stay hidden until Update sees the game stopped.
		restartButton.enabled = false;
		restartButton.GetComponentInChildren<Text>().enabled = false;
	}

	// Update is called once per frame
	void Update () {
		// Mouse-down lasts one frame, which may have no physics step; kept for the next FixedUpdate.
		clicked |= Input.GetMouseButtonDown(0);
		if (play && !stop){
			if (timeTillMail > 0){
				timeTillMail -= Time.deltaTime;
			}
			else {
				SpawnLocation();
				randomMailNumber = Random.Range(0, usableMail.Count);
				Instantiate (usableMail[randomMailNumber], new Vector3(spawnX, spawnY, 0), mailW.transform.rotation).GetComponent<MailController>().houseMail = true;
				// The interval drops by 0.05 per spawn while above 1, then by 0.001 until it
				// passes 0.75, and then stays put: from 3 it takes about 40 spawns to reach 1 and
				// about 250 more to reach 0.75.
				if (timeTillMailO > 1){
					timeTillMailO -= 0.05f;
				} else if (timeTillMailO <= 1 && timeTillMailO > 0.75f){
					timeTillMailO -= 0.001f;
				}
				timeTillMail = timeTillMailO;
			}
		}
		else if (play && stop){
			restartButton.enabled = true;
			restartButton.interactable = true;
			restartButton.GetComponentInChildren<Text>().enabled = true;
			topMenu.transform.Find("Game Over").GetComponent<Text>().enabled = true;
		}
	}

	void FixedUpdate(){
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		heldPos.transform.position = new Vector3 (ray.origin.x, ray.origin.y, 0);
		if (!holding && clicked){
			// A 0.5-radius circle around the cursor, cast 15 units forward against the
			// interactable mask, finds the letter under the pointer; only layer 8 hits go to
			// HeldPositionController, which takes hold on its next Update.
			RaycastHit2D hit = Physics2D.CircleCast(new Vector2(Camera.main.ScreenPointToRay(Input.mousePosition).origin.x, Camera.main.ScreenPointToRay(Input.mousePosition).origin.y), 0.5f, Vector3.forward, 15f, interactable);
			Debug.DrawRay(Camera.main.ScreenPointToRay(Input.mousePosition).origin, Vector3.forward, Color.blue);

			Debug.Log(hit.distance);
			if (hit.collider != null){
				if (hit.collider.gameObject.layer == 8){
					heldPos.GetComponent<HeldPositionController>().mail = hit.collider.gameObject;
					heldPos.GetComponent<HeldPositionController>().grab = true;
				}
			}
		}
		// Cleared after every physics step, so a click is used at most once whether or not it hit
		// anything.
		clicked = false;
	}

	public void UpdateScore(){
		topMenu.transform.Find("Score").GetComponent<Text>().text = "Score : " + score;
	}

	public void Randomize(){
		play = true;
		if (randomize){
				mail.Add (mailW);
				mail.Add (mailB);
				mail.Add (mailY);
				mail.Add (mailR);
				mail.Add (mailP);
				mail.Add (mailO);
				mail.Add (mailG);
				houses.Add (houseW);
				houses.Add (houseB);
				houses.Add (houseY);
				houses.Add (houseR);
				houses.Add (houseP);
				houses.Add (houseO);
				houses.Add (houseG);

				// Each pass places a random remaining house, allows its letter, then removes both
				// at the same index so the lists stay aligned; if both lists start empty, the exit
				// after the fourth pass (three houses left, fewer than i = 4) caps this at four
				// houses.
				for (int i = 1; i < numberOfLocations + 1; i++){
					randomHouseNumber = Random.Range(0, houses.Count);

					SpawnLocation();
					Instantiate (houses[randomHouseNumber], new Vector3(spawnX, spawnY, 0), houses[randomHouseNumber].transform.rotation);
					houses.Remove(houses[randomHouseNumber]);
					if (!usableMail.Contains(mail[randomHouseNumber])){
						usableMail.Add(mail[randomHouseNumber]);
					}
					mail.Remove(mail[randomHouseNumber]);

					if (houses.Count < i){
						i = numberOfLocations + 1;
					}
				}
				// One cloud fewer than numberOfLocations is placed, so the default 3 gives two
				// clouds.
				for (int x = 0; x < numberOfLocations - 1; x++){
						SpawnLocation();
						Instantiate (cloud, new Vector3(spawnX, spawnY, 0), cloud.transform.rotation);
					}

			}
		}

		public void Restart(){
			SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
		}
	
	public void SpawnLocation(){
		// Both bounds are floats here, so by default x falls in 1 to 8 and y in 1 to 13.
		spawnX = Random.Range(1, distanceX);
		spawnY = Random.Range(1, distanceY);
	}
}

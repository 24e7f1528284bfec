/*
 * Pushes its body in a random diagonal at start and again after each collision, and knocks the
 * held letter out of the player's grip. It reaches that letter through the "Held Position" child
 * of the GameController-tagged object and clears the holding flags that a grab sets there and on
 * GameController.
 */
using UnityEngine;

public class DisruptorController : MonoBehaviour {
	private Rigidbody2D rb;
	private float randomX;
	private float randomY;

  	
	// Use this for initialization
	void Start () {
		rb = GetComponent<Rigidbody2D>();
		// randomY makes |randomX| + |randomY| equal 1: 0.3 gives 0.7, and -0.4 gives -0.6.
		randomX = Random.Range(-1f, 1f);
			if (randomX >= 0){
			randomY = 1 - randomX;
		}
		else if (randomX < 0){
			randomY = -1 - randomX;
		}

		rb.AddForce(new Vector2(randomX, randomY)*75);
	}
	
	void OnCollisionEnter2D(Collision2D other){
		Vector3 direction = other.contacts[0].point - (Vector2) transform.position;
		// A contact off to either side flips the stored x part, and one above or below flips y,
		// before the next push.
		if (direction.x > 0 || direction.x < 0) {
			randomX *= -1;
		}

		if (direction.y > 0 || direction.y < 0) {
			randomY *= -1;
		}

		rb.AddForce(new Vector2(randomX, randomY) * 75);

	if (other.collider.gameObject.layer == 8 && other.collider.gameObject == GameObject.FindGameObjectWithTag("GameController").GetComponent<Transform>().Find("Held Position").GetComponent<HeldPositionController>().mail){
		Debug.Log("working");
		GameObject.FindGameObjectWithTag("GameController").GetComponent<Transform>().Find("Held Position").GetComponent<HeldPositionController>().mail = null;
		GameObject.FindGameObjectWithTag("GameController").GetComponent<Transform>().Find("Held Position").GetComponent<HeldPositionController>().holding = false;
		GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>().holding = false;
	}
	}
}

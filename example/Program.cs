// The host's part: builds scene 0 and its templates (blank placeholders), runs the frames and
// reads the player's input as lines.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program {
	public const float Step = 0.02f;
	/// <summary>
	/// Each colour is a tag, and its first letter names the GameController fields it fills: "Blue"
	/// sets mailB and houseB.
	/// </summary>
	static readonly string[] colours = { "White", "Blue", "Yellow", "Red", "Purple", "Orange", "Green" };

	static Program(){
		// Registered in the type initializer, so build index 0 exists before Main or a test calls
		// Load.
		SceneManager.scenes.Add(BuildScene);
	}

	public static void Main(){
		Load();
		string line;
		while ((line = Console.ReadLine()) != null) Console.Write(Run(line));
	}

	public static void Load() => SceneManager.LoadScene(0);

	static GameObject BuildScene(){
		GameObject root = new GameObject("Game Controller") { tag = "GameController" };
		GameController game = root.AddComponent<GameController>();
		// Only layer 8 is selected (1 << 8 = 256), the layer the letters get below; houses sit on
		// layer 9 and the cloud on layer 0.
		game.interactable = new LayerMask { value = 1 << 8 };
		foreach (string colour in colours) {
			// Letters are solid 0.25 circles and houses are 0.5 triggers, so a letter over a house
			// raises OnTriggerEnter2D instead of stopping.
			GameObject letter = Template("Mail", colour, 8, 0.25f, false);
			letter.AddComponent<MailController>();
			typeof(GameController).GetField("mail" + colour[0]).SetValue(game, letter);
			typeof(GameController).GetField("house" + colour[0]).SetValue(game, Template("House", colour, 9, 0.5f, true));
		}
		game.cloud = Template("Cloud", "Untagged", 0, 0.5f, false);
		game.cloud.AddComponent<Rigidbody2D>();
		game.cloud.AddComponent<DisruptorController>();
		Child(root, "Held Position").AddComponent<HeldPositionController>();
		GameObject menu = Child(root, "Top Menu");
		Label(menu, "Score", "Score : 0", true);
		Label(menu, "Game Over", "Game Over", false);
		GameObject restart = Child(menu, "Restart");
		restart.AddComponent<Button>();
		Label(restart, "Text", "Restart", true);
		return root;
	}

	/// <summary>
	/// Templates stay out of Engine.objects; only their Instantiate clones take part in frames.
	/// </summary>
	static GameObject Template(string name, string tag, int layer, float radius, bool trigger){
		GameObject template = new GameObject(name) { tag = tag, layer = layer };
		Collider2D collider = template.AddComponent<Collider2D>();
		collider.radius = radius;
		collider.isTrigger = trigger;
		return template;
	}

	static GameObject Child(GameObject parent, string name){
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}

	static void Label(GameObject parent, string name, string text, bool shown){
		Text label = Child(parent, name).AddComponent<Text>();
		label.text = text;
		label.enabled = shown;
	}

	// One player action a line: play, move X Y, click, wait S, restart, look.
	public static string Run(string line){
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// A word that is not a number becomes NaN, which makes the switch key empty, so "wait x"
		// gives "unknown: wait x".
		float[] numbers = words.Skip(1).Select(w => float.TryParse(w, CultureInfo.InvariantCulture, out float n) ? n : float.NaN).ToArray();
		GameObject root = GameObject.FindGameObjectWithTag("GameController");
		// The key is the verb plus the argument count: "move 3 4" becomes "move 2", while "play 1"
		// or an empty line (" 0") matches no case.
		switch (numbers.Any(float.IsNaN) ? "" : words.FirstOrDefault() + " " + numbers.Length) {
			case "play 0":
				root.GetComponent<GameController>().Randomize();
				return "";
			case "move 2":
				Input.mousePosition = new Vector3(numbers[0], numbers[1], 0);
				// One frame runs, so Update sees the new cursor position.
				Engine.Frame(Step);
				return "";
			case "click 0":
				// Pressed in one frame, released in the next.
				Input.buttonDown = true;
				Engine.Frame(Step);
				Engine.Frame(Step);
				return "";
			case "wait 1":
				// Seconds become whole frames, rounded: "wait 3.1" runs 155 frames, and a negative
				// time runs none.
				for (int i = (int)Math.Round(numbers[0] / Step); i > 0; i--) Engine.Frame(Step);
				return "";
			case "restart 0":
				// As in Unity's UI, only while enabled and interactable.
				Button button = root.transform.Find("Top Menu").Find("Restart").GetComponent<Button>();
				if (button.enabled && button.interactable) root.GetComponent<GameController>().Restart();
				return "";
			case "look 0":
				return Look(root);
		}
		return "unknown: " + line + "\n";
	}

	static string Look(GameObject root){
		// The letter the held-position object carries, if any, is marked "held" below.
		GameObject held = root.GetComponent<GameController>().heldPos.GetComponent<HeldPositionController>().mail;
		StringBuilder screen = new StringBuilder();
		// Objects print in scene order: an enabled Text prints its text, and only objects with a
		// Collider2D get a position line, with their tag as the colour.
		foreach (GameObject g in Engine.objects.Where(g => g.activeSelf)) {
			Text text = g.GetComponent<Text>();
			if (text != null && text.enabled) screen.AppendLine(text.text);
			Vector3 p = g.transform.position;
			string colour = g.tag == "Untagged" ? "" : " " + g.tag;
			if (g.GetComponent<Collider2D>() != null) screen.AppendLine(FormattableString.Invariant($"{g.name}{colour} at ({p.x:0.00}, {p.y:0.00}){(g == held ? " held" : "")}"));
		}
		return screen.ToString();
	}
}

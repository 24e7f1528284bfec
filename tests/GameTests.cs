/*
 * Drives the example's Program.Run line by line against the real game scripts, and checks their
 * state through the stub engine's object list. Every test starts by reloading scene 0 through
 * Program.Load, so the static Engine and Input state is shared but the scene is fresh. Letters are
 * found on layer 8 and houses on layer 9. A few tests call Engine.Frame directly to choose exactly
 * which frames run a physics step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The player's lines through the example's scene and the real scripts. Play() moves the houses out
// of the letters' spawn area and switches the clouds off, so random places can't interfere.
public class GameTests {
	static GameController Game => GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
	static HeldPositionController Hand => Game.heldPos.GetComponent<HeldPositionController>();
	static List<GameObject> Layer(int layer) => Engine.objects.Where(g => g.activeSelf && g.layer == layer).ToList();
	/// <summary>
	/// Unlike Layer, this includes inactive clouds, which Play switches off.
	/// </summary>
	static List<GameObject> Clouds => Engine.objects.Where(g => g.GetComponent<DisruptorController>() != null).ToList();
	static Text Menu(string name) => Game.transform.Find("Top Menu").Find(name).GetComponentInChildren<Text>();
	static Button Restart => Menu("Restart").transform.parent.GetComponent<Button>();
	/// <summary>
	/// Every line must return empty output, so an unknown line fails the test.
	/// </summary>
	static void Run(params string[] lines) => Assert.All(lines, l => Assert.Equal("", Program.Run(l)));
	static string Move(GameObject g) => FormattableString.Invariant($"move {g.transform.position.x} {g.transform.position.y}");

	static GameController Play(){
		Program.Load();
		Run("play");
		float x = 20;
		// x starts at 20, so the houses land at (23, 20), (26, 20) and (29, 20), outside the 1..8
		// by 1..13 area checked below.
		Layer(9).ForEach(h => h.transform.position = new Vector3(x += 3, 20, 0));
		Clouds.ForEach(c => c.SetActive(false));
		return Game;
	}

	static GameObject Grab(){
		GameObject letter = Layer(8)[0];
		Run(Move(letter), "click");
		return letter;
	}

	[Fact]
	public void PlayPlacesThreeHousesTheirLettersAndTwoClouds(){
		Program.Load();
		Assert.Empty(Layer(9));
		Run("play");
		List<GameObject> houses = Layer(9);
		Assert.Equal(3, houses.Select(h => h.tag).Distinct().Count());
		Assert.All(houses, h => Assert.True(h.transform.position.x is >= 1 and <= 8 && h.transform.position.y is >= 1 and <= 13));
		Assert.Equal(houses.Select(h => h.tag).Order(), Game.usableMail.Select(m => m.tag).Order());
		Assert.Equal(2, Clouds.Count);
		Assert.True(Game.play);
	}

	[Fact]
	public void LettersSpawnOnlyAfterPlayEveryTimeTillMail(){
		Program.Load();
		Run("wait 5");
		Assert.Empty(Layer(8));
		GameController game = Play();
		int frames = 0;
		for (; Layer(8).Count == 0; frames++) Run("wait 0.02");
		// Each wait is one 0.02 s frame, so between 150 and 153 frames pass before the first
		// letter appears.
		Assert.InRange(frames * Program.Step, 3, 3.06);
		Assert.Contains(Layer(8)[0].tag, Layer(9).Select(h => h.tag));
		Assert.Equal(2.95f, game.timeTillMail, 3);
	}

	[Fact]
	public void ClickGrabsTheLetterUnderTheCursorWhichThenFollowsIt(){
		GameController game = Play();
		Run("move 2 3");
		Assert.Equal(new Vector2(2, 3), (Vector2)Hand.transform.position);
		Run("wait 3.1");
		GameObject letter = Layer(8)[0];
		Run(Move(letter));
		// Clicked in a frame that runs no physics step.
		Input.buttonDown = true;
		Engine.Frame(0.01f);
		Engine.Frame(0.01f);
		Assert.True(Hand.mail == letter && game.holding);
		Run("move 5 6");
		Assert.Equal(new Vector2(5, 6), (Vector2)letter.transform.position);
	}

	[Fact]
	public void ClickOnEmptyGroundOrOnAnotherLetterWhileHoldingGrabsNothing(){
		GameController game = Play();
		// Long lifetimes keep the letters spawned during the 6.1 s wait from ending the game.
		game.usableMail.ForEach(m => m.GetComponent<MailController>().timeTillDeath = 100);
		Run("wait 6.1", "move 0 0", "click");
		Assert.False(Hand.mail != null || game.holding);
		GameObject second = Layer(8)[1];
		// The second letter is grabbed, and a later click on the first while holding must leave
		// the second in hand.
		Run(Move(second), "click", Move(Layer(8)[0]), "click");
		Assert.Same(second, Hand.mail);
	}

	[Fact]
	public void LetterDeliveredOnlyOnItsOwnColoursHouse(){
		GameController game = Play();
		game.usableMail.RemoveAll(m => m.tag == "White");
		Run("wait 3.1");
		GameObject letter = Grab();
		Run(Move(Layer(9).First(h => h.tag != letter.tag)), "wait 0.1");
		Assert.True(game.score == 0 && Hand.mail == letter);
		Run(Move(Layer(9).Single(h => h.tag == letter.tag)), "wait 0.1");
		Assert.Equal("Score : 1", Menu("Score").text);
		Assert.False(letter.activeSelf || Hand.mail != null || game.holding);
	}

	[Fact]
	public void LetterNotDeliveredInThreeSecondsEndsTheGame(){
		Play();
		// The letter spawned near 3 s has not run out at 5.9 s, but it has by 6.1 s.
		Run("wait 5.9");
		Assert.False(Menu("Game Over").enabled);
		Run("wait 0.2");
		// This counts inactive letters too, so an equal count after 5 s means no letter spawned
		// after game over.
		int letters = Engine.objects.Count(g => g.layer == 8);
		Assert.True(Menu("Game Over").enabled && Menu("Restart").enabled && Restart.enabled && Restart.interactable);
		Run("wait 5");
		Assert.Equal(letters, Engine.objects.Count(g => g.layer == 8));
	}

	[Fact]
	public void RestartReloadsTheSceneOnlyAfterGameOver(){
		GameController game = Play();
		game.score = 5;
		// Ignored while playing, because the Restart button is not enabled yet, so the same
		// controller remains.
		Run("restart");
		Assert.Same(game, Game);
		Run("wait 6.2", "restart");
		Assert.NotSame(game, Game);
		Assert.Equal("Score : 0", Menu("Score").text);
		Assert.Empty(Layer(8).Concat(Layer(9)));
		Assert.False(Game.score != 0 || Menu("Game Over").enabled || Restart.enabled);
	}

	[Fact]
	public void CloudPushesFlipsOnContactAndKnocksTheHeldLetterLoose(){
		GameController game = Play();
		Run("wait 3.1");
		GameObject letter = Grab();
		GameObject cloud = Clouds[0];
		Rigidbody2D body = cloud.GetComponent<Rigidbody2D>();
		cloud.SetActive(true);
		cloud.transform.position = new Vector3(-20, -20, 0);
		// Far off, the cloud touches nothing, and this frame gives it a push whose components add
		// to 75 * 0.02 = 1.5 in size.
		Run("move 4 4");
		Vector2 push = body.velocity;
		Assert.Equal(75 * Program.Step, System.Math.Abs(push.x) + System.Math.Abs(push.y), 3);
		// The centres are about 0.71 apart, less than the letter's 0.25 plus the cloud's 0.5, so
		// the cloud meets the held letter.
		cloud.transform.position = new Vector3(4.5f, 4.5f, 0);
		Run("move 4 4", "move 6 6");
		Assert.Equal((Vector2)new Vector3(-push.x, -push.y, 0), body.velocity);
		Assert.False(Hand.mail != null || Hand.holding || game.holding);
		// Knocked loose, the letter stays where the contact left it instead of following the
		// cursor to (6, 6).
		Assert.Equal(new Vector2(4, 4), (Vector2)letter.transform.position);
	}
}

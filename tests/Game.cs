/*
 * Runs the game headless for the tests. Game loads the Game scene with a fixed language and random
 * seed, advances frames and captures console output. RoundTests use it to check scoring, lives and
 * the end and restart of a round, how a shot acts on each kind of falling symbol, and the object
 * pool. Quiet, Drop and Hit set up waveless rounds by hand, so that one symbol and one shot meet
 * within a single frame.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Loads play/'s scenes and runs them as play/ does; the network is a closed local port unless a test serves one.
static class Game {
	static Game() {
		// Requests through this proxy fail, so the game counts as offline until a test sets
		// another.
		HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:9");
		Scenes.Register();
	}

	public static Manager Start(SystemLanguage language = SystemLanguage.English) {
		Application.systemLanguage = language;
		// A fixed seed makes the waves the same on every run.
		UnityEngine.Random.InitState(3);
		Engine.Load("Game");
		Host.Run(Host.frameTime);
		return Manager.GetInstance();
	}

	public static void Until(Func<bool> done) {
		// Allows at most 600 frames with a 5 ms sleep each, about three seconds, giving background
		// network checks time. A timeout returns quietly and leaves the failure to the caller's
		// assertions.
		for (int i = 0; i < 600 && !done(); i++) {
			Host.Run(Host.frameTime);
			System.Threading.Thread.Sleep(5);
		}
	}

	public static string Log(Action act) {
		var log = new StringWriter();
		var stdout = Console.Out;
		// Console.Out is global, so this relies on the attribute above running tests one at a
		// time. The finally block restores it even when act throws.
		Console.SetOut(log);
		try {
			act();
		} finally {
			Console.SetOut(stdout);
		}
		return log.ToString();
	}
}

public class RoundTests {
	static GameObject Life(int i) { return SFun.getChildGameObject(MainController.GetInstance().gameMenu, "life" + i); }

	[Fact]
	public void GetStringFollowsTheSystemLanguage() {
		var failed = LanguageController.translations.First(t => t.code == "unity_failed");
		Application.systemLanguage = SystemLanguage.English;
		Assert.Equal(failed.val[1], LanguageController.GetString("unity_failed"));
		Application.systemLanguage = SystemLanguage.Russian;
		Assert.Equal(failed.val[0], LanguageController.GetString("unity_failed"));
		Assert.Equal("no_such_code", LanguageController.GetString("no_such_code"));
	}

	[Fact]
	public void ARoundScoresLosesLivesAndStartsAgain() {
		var m = Game.Start();
		Host.Line("play");
		// Taps the key in row line2 whose x is closest to the lowest falling symbol's x.
		var lowest = m.keysTop.OrderBy(k => k.transform.position.y).First();
		var keys = m.keyboard.GetComponentsInChildren<UnityEngine.UI.Text>(true).Where(t => t.transform.parent.parent.gameObject.name == "line2");
		Host.Tap(keys.OrderBy(t => Math.Abs(t.transform.position.x - lowest.transform.position.x)).First().text);
		Host.Run(1);
		Assert.Equal(1, m.score);
		Assert.Equal("1", m.count.text);

		var main = MainController.GetInstance();
		// Once the share menu shows, the round is over: over one more second no symbol moves and
		// the clock stays put.
		Game.Until(() => main.shareMenu.activeSelf);
		Assert.True(main.gameMenu.activeSelf && !Life(1).activeSelf);
		var time = m.timeText.text;
		var falling = m.keysTop.ToList();
		var places = falling.Select(k => k.transform.position.y).ToList();
		Host.Run(1);
		Assert.Equal(places, falling.Select(k => k.transform.position.y));
		Assert.Equal(time, m.timeText.text);

		Host.Line("play");
		Assert.True(main.gameScreen.activeSelf && Life(5).activeSelf);
		Assert.Equal(("0", "00:00"), (m.count.text, m.timeText.text));
	}

	// A round with no waves, where symbols are dropped and keys fired by hand.
	static Manager Quiet() {
		var m = Game.Start();
		MainController.GetInstance().ShowScreen(Enums.ScreenState.GameScreen);
		// Stopping the manager's coroutines leaves no waves, and resetting the pool and clearing
		// keysTop empties the field.
		m.StopAllCoroutines();
		m.goStackTop.Reset();
		m.keysTop.Clear();
		return m;
	}

	static GameObject Drop(string text, float x, float y = 2) {
		var d = Manager.GetInstance().goStackTop.Get();
		d.GetComponent<TextMesh>().text = text;
		d.transform.position = new Vector3(x, y, 0);
		d.SetActive(true);
		Manager.GetInstance().keysTop.Add(d);
		return d;
	}

	static void Hit(GameObject target, string key) {
		var d = Manager.GetInstance().goStack.Get();
		d.GetComponentInChildren<TextMesh>().text = key;
		d.transform.position = target.transform.position;
		d.SetActive(true);
		Manager.GetInstance().keys.Add(d);
		// The shot sits right on its target, so one frame is enough for the two to meet.
		Host.Run(Host.frameTime);
	}

	[Fact]
	public void KeyControllerRules() {
		var m = Quiet();
		var three = Drop("3", 0);
		Hit(three, "q");
		// A digit counts down by one per hit and scores each time: 3 becomes 2, and the third hit
		// removes it with the score at 3.
		Assert.Equal(("2", true, 1), (three.GetComponent<TextMesh>().text, three.activeSelf, m.score));
		Hit(three, "q");
		Hit(three, "q");
		Assert.Equal((false, 3), (three.activeSelf, m.score));

		var letter = Drop("w", -2);
		Hit(letter, "q");
		Assert.True(letter.activeSelf);
		Hit(letter, "w");
		Assert.False(letter.activeSelf);

		var prize = Drop("\\", 2);
		Hit(prize, "q");
		Assert.False(prize.activeSelf);

		// With doubleX set, a single hit removes a 2.
		m.doubleX = true;
		var two = Drop("2", 0);
		Hit(two, "q");
		Assert.False(two.activeSelf);
	}

	[Fact]
	public void Prizes() {
		var m = Quiet();
		m.currentLife = 4;
		Hit(Drop("+", 0), "q");
		Assert.Equal(5, m.currentLife);
		Assert.True(Life(5).activeSelf);

		var digit = Drop("1", -2, 0);
		var letter = Drop("w", 2, 0);
		Hit(Drop("*", 0), "q");
		Assert.False(digit.activeSelf);
		Assert.True(letter.activeSelf);

		var y = letter.transform.position.y;
		// The backslash prize lifts the rest by about 1.5 and holds off new symbols for more than
		// 0.6 s but less than 0.9 s.
		Hit(Drop("\\", 0), "q");
		Assert.Equal(y + 1.5f, letter.transform.position.y, 0.1);
		Host.Run(0.6f);
		Assert.Single(m.keysTop);
		Host.Run(0.3f);
		Assert.True(m.keysTop.Count > 1);
	}

	[Fact]
	public void GOStackReusesInactiveObjectsAndGrows() {
		var parent = new GameObject("parent");
		var stack = new GOStack(parent, new GameObject("template"), 2);
		var a = stack.Get();
		// Get returns the same inactive object until it is activated, and then grows past the
		// capacity of 2, under the same parent.
		Assert.Same(a, stack.Get());
		a.SetActive(true);
		var b = stack.Get();
		b.SetActive(true);
		var c = stack.Get();
		Assert.Equal(3, new[] { a, b, c }.Distinct().Count());
		Assert.Same(parent.transform, c.transform.parent);
		stack.Reset();
		Assert.False(a.activeSelf || b.activeSelf);
	}
}

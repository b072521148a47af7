using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does Unity's part for the game: runs frames at a fixed frame time, turns typed lines into taps and button
/// presses, and tells what the screen shows.
/// </summary>
public static class Host {
	public const float frameTime = 1f / 30;
	public static bool realTime;

	public static void Run(float seconds) {
		for (int i = 0; i < Math.Round(seconds / frameTime); i++) {
			Engine.Frame(frameTime);
			if (realTime) {
				Thread.Sleep((int)(frameTime * 1000));
			}
		}
	}

	// "play", "share" and "video" press the buttons of those names; any other line taps its keys, one a frame.
	public static void Line(string line) {
		switch (line.Trim()) {
			case "play":
				MainController.GetInstance().ShowScreen(Enums.ScreenState.GameScreen);
				break;
			case "share":
				UnityEngine.Object.FindObjectOfType<Share>().OnShareSimpleText(LanguageController.GetString("share") + Manager.GetInstance().score);
				break;
			case "video":
				UnityEngine.Object.FindObjectOfType<ShowUnityAd>().alertButtonYes();
				break;
			default:
				foreach (var c in line.Where(c => !char.IsWhiteSpace(c))) {
					Tap(c.ToString());
				}
				break;
		}
		Run(0.5f);
	}

	// A touch at the place on the screen of the key with that label.
	public static void Tap(string label) {
		var key = Keys().FirstOrDefault(t => t.text == label);
		if (key == null || !key.gameObject.activeInHierarchy) {
			Console.WriteLine("no key " + label + " on the screen");
			return;
		}
		Input.Tap(Camera.main.WorldToScreenPoint(key.transform.position));
		Run(frameTime);
	}

	static IEnumerable<Text> Keys(string row = "") {
		return Manager.GetInstance().keyboard.GetComponentsInChildren<Text>(true).Where(t => t.transform.parent.gameObject.name.StartsWith("keybutton") && t.transform.parent.parent.gameObject.name.StartsWith(row));
	}

	public static string Keyboard() {
		return string.Join("\n", Enumerable.Range(1, 4).Select(i => "keys at y " + SFun.getChildGameObject(Manager.GetInstance().keyboard, "line" + i).transform.position.y.ToString("0.00") + ": " + string.Join(" ", Keys("line" + i).Select(t => t.text + "@" + t.transform.position.x.ToString("0.00")))));
	}

	public static string Describe() {
		var main = MainController.GetInstance();
		var manager = Manager.GetInstance();
		var screen = new[] { main.startScreen, main.chooseScreen, main.gameScreen, main.shareMenu }.First(s => s.activeSelf);
		var s = screen.name + string.Concat(screen.GetComponentsInChildren<Text>(false).Where(t => !Keys().Contains(t)).Select(t => " \"" + t.text + "\""));
		if (main.gameMenu.activeSelf) {
			var lives = Enumerable.Range(1, 5).Count(i => SFun.getChildGameObject(main.gameMenu, "life" + i).activeSelf);
			s += " | time " + manager.timeText.text + " | score " + manager.count.text + " | lives " + lives;
		}
		var falling = manager.keysTop.Where(k => k.activeInHierarchy).Select(k => k.GetComponent<TextMesh>().text + " at " + (Vector2)k.transform.position);
		return s + (falling.Any() ? " | falling: " + string.Join(", ", falling) : "");
	}

	static void Main() {
		// The game checks its connection on start: with no proxy set, it is pointed at a closed port here.
		if (Environment.GetEnvironmentVariable("http_proxy") == null) {
			Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:9");
		}
		Console.OutputEncoding = Encoding.UTF8;
		Console.InputEncoding = Encoding.UTF8;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		realTime = true;
		Scenes.Register();
		Engine.Load("Loading");
		var bar = UnityEngine.Object.FindObjectOfType<SceneLoading>().loadingBar;
		while (MainController.GetInstance() == null) {
			Run(frameTime);
			if (bar) {
				Console.WriteLine("loading: " + Math.Round(bar.fillAmount * 100) + "%");
			}
		}
		Console.WriteLine(Keyboard());
		Console.WriteLine(Describe());
		string line;
		while ((line = Console.ReadLine()) != null) {
			Line(line);
			Console.WriteLine(Describe());
		}
	}
}

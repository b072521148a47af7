/*
 * Registers builders for the scenes "Loading" and "Game", which Engine.Load runs by name. Each
 * builder gets an inactive root with a camera and a screen-sized canvas from Root, creates scripts
 * and the objects their fields point to beneath it, and activates the root last. The objects for
 * Manager's keyButton, keyGO, keyGOTop and explosionGO sit under a separate inactive root,
 * Prefabs, which nothing here activates.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's two scenes, built in code as the Unity scenes would hold them: "Loading" opens "Game". Each is built
/// under an inactive root and then activated, so that, as in Unity, every field is set before any Awake runs.
/// Art and sounds are blank placeholders.
/// </summary>
public static class Scenes {
	// The canvas is the screen in pixels, scaled onto the camera's view ten world units high.
	const float canvasScale = 10f / 1920;

	/// <summary>
	/// This must run before Engine.Load gets either name, because Load looks the builder up with
	/// the dictionary indexer, which throws KeyNotFoundException for a name that was not
	/// registered.
	/// </summary>
	public static void Register() {
		Engine.Register("Loading", BuildLoading);
		Engine.Register("Game", BuildGame);
	}

	/// <summary>
	/// The object is made as an active root and then moved under parent, keeping local position
	/// zero and scale one. A MonoBehaviour passed in types would therefore be awoken before the
	/// move; the scripts here are added after Make returns, under the inactive root.
	/// </summary>
	static GameObject Make(string name, GameObject parent, params Type[] types) {
		var go = new GameObject(name, types);
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	/// <summary>
	/// With Screen at 1080 by 1920, the canvas scales to 5.625 by 10 world units, which is exactly
	/// the camera's view: orthographicSize 5 gives 10 high, and 10 × 1080 / 1920 = 5.625 wide. The
	/// canvas centre, world (0, 0), maps to screen pixel (540, 960).
	/// </summary>
	static GameObject Root(string name, out GameObject canvas) {
		var root = new GameObject(name);
		root.SetActive(false);
		Make("Main Camera", root, typeof(Camera)).transform.localPosition = new Vector3(0, 0, -10);
		canvas = Make("Canvas", root, typeof(RectTransform));
		canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
		canvas.transform.localScale = new Vector3(canvasScale, canvasScale, 1);
		return root;
	}

	static Sprite Blank(string name) {
		var sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
		sprite.name = name;
		return sprite;
	}

	static void BuildLoading() {
		GameObject canvas;
		var root = Root("Loading", out canvas);
		var loading = Make("SceneLoading", root).AddComponent<SceneLoading>();
		loading.loadingBar = Make("loadingBar", canvas, typeof(RectTransform), typeof(Image)).GetComponent<Image>();
		loading.loadingBar.fillAmount = 0;
		loading.scene = "Game";
		root.SetActive(true);
	}

	static void BuildGame() {
		GameObject canvas;
		var root = Root("Game", out canvas);
		var prefabs = new GameObject("Prefabs");
		prefabs.SetActive(false);

		var main = Make("MainController", root).AddComponent<MainController>();
		main.startScreen = Make("StartScreen", canvas, typeof(RectTransform));
		main.chooseScreen = Make("ChooseScreen", canvas, typeof(RectTransform));
		main.gameScreen = Make("GameScreen", canvas, typeof(RectTransform));
		main.shareMenu = Make("ShareMenu", canvas, typeof(RectTransform));
		main.gameMenu = Make("GameMenu", canvas, typeof(RectTransform));

		var title = Make("title", main.startScreen, typeof(RectTransform), typeof(Text));
		title.GetComponent<Text>().text = "Shoot by keys!";
		title.AddComponent<LocalizeText>().text_ru = "СтреляйNEWLINEклавишами!";
		var logo = Make("logo", main.startScreen, typeof(RectTransform), typeof(Image));
		logo.GetComponent<Image>().sprite = Blank("logo");
		logo.AddComponent<LocalizeImage>().ruSprite = Blank("logo_ru");

		var manager = Make("Manager", root).AddComponent<Manager>();
		manager.count = Make("count", main.gameMenu, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
		manager.timeText = Make("timeText", main.gameMenu, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
		// Host.Describe counts the lives shown by looking up these names, life1 to life5.
		for (int i = 1; i <= 5; i++) {
			Make("life" + i, main.gameMenu, typeof(RectTransform), typeof(Image));
		}

		// The keyboard fills the screen's width at its bottom; the rows are 150 units apart.
		manager.keyboard = Make("keyboard", main.gameScreen, typeof(RectTransform), typeof(VerticalLayoutGroup));
		// In world units the keyboard centre is −588 × 10 / 1920 ≈ −3.06, and the rows land near
		// −1.89, −2.67, −3.45 and −4.23, above the view's bottom at −5. Host.Keys and
		// Host.Keyboard find the rows by the names line1 to line4.
		manager.keyboard.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, 600);
		manager.keyboard.GetComponent<VerticalLayoutGroup>().spacing = 8;
		manager.keyboard.transform.localPosition = new Vector3(0, -588, 0);
		for (int i = 0; i < 4; i++) {
			var line = Make("line" + (i + 1), manager.keyboard, typeof(RectTransform), typeof(HorizontalLayoutGroup));
			line.GetComponent<HorizontalLayoutGroup>().spacing = 8;
			line.transform.localPosition = new Vector3(0, 225 - 150 * i, 0);
		}

		// Host.Keys finds keys as Text objects whose parent's name starts with "keybutton", which
		// a copy named "keybutton(Clone)" still does; the label child carries that Text.
		manager.keyButton = Make("keybutton", prefabs, typeof(RectTransform), typeof(Button), typeof(LayoutElement), typeof(BoxCollider2D));
		Make("label", manager.keyButton, typeof(RectTransform), typeof(Text));
		Make("reload", manager.keyButton, typeof(RectTransform), typeof(Image)).GetComponent<Image>().fillAmount = 0;

		manager.keyGO = Make("key", prefabs, typeof(BoxCollider2D), typeof(TrailRenderer));
		manager.keyGO.GetComponent<BoxCollider2D>().size = new Vector2(0.3f, 0.3f);
		Make("label", manager.keyGO, typeof(TextMesh));

		manager.keyGOTop = Make("keyTop", prefabs, typeof(TextMesh), typeof(MeshRenderer), typeof(BoxCollider2D));
		manager.keyGOTop.GetComponent<TextMesh>().text = "1";
		manager.keyGOTop.GetComponent<MeshRenderer>().bounds = new Bounds(Vector3.zero, new Vector3(0.5f, 0.5f, 0));
		manager.keyGOTop.GetComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
		var keyController = manager.keyGOTop.AddComponent<KeyController>();
		keyController.activeColor = new Color(1, 0.8f, 0.2f);
		keyController.errorColorIn = Color.red;
		keyController.errorColorOut = new Color(0.5f, 0, 0);
		keyController.prizeColors.AddRange(new[] { Color.green, new Color(0, 1, 1), new Color(1, 0, 1) });

		manager.explosionGO = Make("explosion", prefabs);

		var sound = Make("SoundManager", root, typeof(AudioSource)).AddComponent<SoundManager>();
		// This makes fifteen clips, named click01 and crack01 to crack14. SoundManager.Play finds
		// a clip by its exact name and plays nothing when none matches.
		var names = new[] { "click01" }.Concat(Enumerable.Range(1, 14).Select(i => "crack" + i.ToString("00")));
		sound.clips.AddRange(names.Select(n => AudioClip.Create(n, 1, 1, 44100, false)));

		var ads = Make("Ads", root);
		ads.AddComponent<ShowUnityAd>().unityAdId = "1000001";
		ads.AddComponent<AndroidExtras>();
		Make("Share", root).AddComponent<Share>();
		// Engine.Refresh then walks the root depth first in creation order, sending Awake and
		// OnEnable to each script, so MainController gets them before Manager. Start waits for the
		// next Engine.Frame.
		root.SetActive(true);
	}
}

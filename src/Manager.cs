/*
 * Runs a round in which tapping an on-screen keyboard sends a character upward while waves of
 * spawned characters fall toward the keyboard. Update drives play while a round is on: it advances
 * the clock, calls MoveKeys and turns touches into keyboard indices through CheckTouch and
 * TouchKey. The public AddExplosion scores a hit, plays a sound and applies any prize effect. A
 * falling key that reaches the keyboard costs a life through AddLoose. Three GOStack pools supply
 * the objects, and the keys, keysTop and explosions lists track the live ones. ShowScreen with
 * GameScreen must run first, because it resets all of this state and starts spawning.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine.UI;

public class Manager : MonoBehaviour {
	public float moveSpeedKey = 5.0f;
	public float moveSpeedKeyTop = 2.0f;
	/// <summary>
	/// Base seconds between spawn waves in AddK. It is multiplied by 1.5 above score 100 and
	/// doubled after prize 2.
	/// </summary>
	public float timeToAdd = 0.4f;

	public GameObject keyGO;
	public GameObject keyGOTop;
	public GameObject explosionGO;

	public Text count;
	public Text timeText;

	/// <summary>
	/// Fill drained per second from a used key's reload overlay. With 1.0, a key stays unusable for
	/// about one second after a press.
	/// </summary>
	public float reloadTime = 1.0f;

	public GameObject keyboard;
	public GameObject keyButton;

	public int currentLife = 5;

	/// <summary>
	/// Starting falling speed, kept so MoveKeys can scale it by score and ShowScreen can restore
	/// it.
	/// </summary>
	float moveSpeedKeyTopOrig;

	float timer;
	[HideInInspector]
	public int score;

	[HideInInspector]
	public string curTime;

	[HideInInspector]
	public GOStack goStack;
	[HideInInspector]
	public GOStack goStackTop;
	[HideInInspector]
	public GOStack goStackExplosions;

	[HideInInspector]
	public List<GameObject> keys = new List<GameObject>();
	[HideInInspector]
	public List<GameObject> keysTop = new List<GameObject>();
	[HideInInspector]
	public List<GameObject> explosions = new List<GameObject>();

	/// <summary>
	/// One keyboard button: its object, the reload overlay whose fill shows its cooldown, whether
	/// it can be pressed, and the character it types.
	/// </summary>
	public class KeyBoardKey {
		public GameObject key;
		public GameObject reload;
		public bool active = true;
		public string keyS = string.Empty;
	}

	/// <summary>
	/// Each entry's index equals the number in its button's name, which CheckTouch parses back out.
	/// </summary>
	List<KeyBoardKey> allKeys = new List<KeyBoardKey>();

	/// <summary>
	/// True outside a round, where Update does nothing and the AddK loop ends.
	/// </summary>
	bool mainScreen = true;

	float sizeKeyX;
	float sizeKeyY;

	/// <summary>
	/// Index 0 restores a life, index 1 removes falling keys whose text appears in the line1
	/// string, and index 2 pushes falling keys up and slows spawning.
	/// </summary>
	[HideInInspector]
	public string prizes = "+*\\";

	[HideInInspector]
	public bool doubleX;

	public static Manager instance = null;

	public static Manager GetInstance() {
		return instance;
	}

	/// <summary>
	/// The first Manager to wake becomes the shared instance, and later ones leave it unchanged.
	/// </summary>
	void Awake() {
		if(GetInstance() == null) {
			instance = this;
		}
	}

	// Use this for initialization
	void Start () {
		// Creates pools of 20 for rising keys, falling keys and explosions, all under the game
		// screen.
		goStack = new GOStack(MainController.GetInstance().gameScreen, keyGO, 20);
		goStackTop = new GOStack(MainController.GetInstance().gameScreen, keyGOTop, 20);
		goStackExplosions = new GOStack(MainController.GetInstance().gameScreen, explosionGO, 20);
		moveSpeedKeyTopOrig = moveSpeedKeyTop;
		InitKeyboard();
	}
	/// <summary>
	/// Counts falling keys spawned this round. Its multiples decide which spawns become secret keys
	/// and prizes.
	/// </summary>
	int keysTopSpawned;

	// Update is called once per frame
	void Update () {
		if(!mainScreen) {
			timer += Time.deltaTime;
			var ts = System.TimeSpan.FromSeconds(timer);
			// Only format indices 1 and 2 are used, so the display is minutes:seconds and hours
			// are dropped; 75.3 seconds shows as 01:15.
			curTime= string.Format("{1:00}:{2:00}",ts.Hours,ts.Minutes,ts.Seconds);
			timeText.text = curTime;

			MoveKeys();

			Vector3 touchStart = Vector3.zero;

			// Both new and dragged touches test for a key, so sliding a finger across the keyboard
			// presses each key it passes.
			for(int i = 0;i< Input.touchCount;i++) {
				var touch = Input.GetTouch(i);
				if (touch.phase == TouchPhase.Began) {
					CheckTouch(touch.position);
				}

				if (touch.phase == TouchPhase.Moved) {
					CheckTouch(touch.position);
				}
			}

			if(touchStart == Vector3.zero) {
				// Mouse input mirrors touch: a click and a held drag both test the pointer
				// position.
				if(Input.GetMouseButtonDown(0)) {
					CheckTouch(Input.mousePosition);
				}

				if(Input.GetMouseButton(0)) {
					CheckTouch(Input.mousePosition);
				}
			}
		}
	}

	/// <summary>
	/// Converts a screen point to world space and finds the 2D collider there. A button named
	/// keybutton11 strips to 11 and presses allKeys[11].
	/// </summary>
	void CheckTouch(Vector3 pos) {
		var worldPos = Camera.main.ScreenToWorldPoint(pos);
		var v2 = new Vector2(worldPos.x, worldPos.y);
		var hitObj = Physics2D.OverlapPoint(v2);
		if(hitObj) {
			if(hitObj.transform.gameObject.name.Contains("keybutton")) {
					int digitsOnly = int.Parse(Regex.Replace(hitObj.transform.gameObject.name, "[^0-9]", ""));
					TouchKey(digitsOnly);
			}
		}
	}

	void InitKeyboard() {
		// Key width is the keyboard width, less one spacing per character, divided by the length
		// of row two. For example, width 1000, ten characters and spacing 10 give (1000 - 100) /
		// 10 = 90 and a height of 119.7.
		sizeKeyX = (keyboard.GetComponent<RectTransform>().rect.width - LanguageController.GetString("line2").Length * SFun.getChildGameObject(keyboard, "line2").GetComponent<HorizontalLayoutGroup>().spacing) / LanguageController.GetString("line2").Length;
		sizeKeyY = sizeKeyX * 1.33f;

		// Builds four rows from the localized strings line1 to line4, one button per character,
		// each placed under the child row object of the same name.
		for(int i = 0;i< 4;i++) {
			var line = LanguageController.GetString("line" + (i + 1));
			var goLine = SFun.getChildGameObject(keyboard, "line" + (i + 1));
			for(int j = 0;j< line.Length;j++) {
				var p = keyButton.transform.position;
				p.z = 0;
				var k = GameObject.Instantiate(keyButton, p, keyButton.transform.rotation) as GameObject;
				k.transform.SetParent(goLine.transform);
				// Restores unit scale after reparenting under the layout row.
				k.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				var l = line[j].ToString();
				k.GetComponentInChildren<Text>().text = l;
				// The name uses the count before this key is added, so it matches the key's index
				// in allKeys.
				k.name = "keybutton" + allKeys.Count;
				k.GetComponent<LayoutElement>().preferredWidth = sizeKeyX;
				k.GetComponent<BoxCollider2D>().size = new Vector2(sizeKeyX, sizeKeyY);
				KeyBoardKey kb = new KeyBoardKey();
				kb.key = k;
				kb.reload = SFun.getChildGameObject(k, "reload");
				kb.keyS = l;
				allKeys.Add(kb);
			}
		}
	}

	/// <summary>
	/// A pressed key goes inactive with a full reload overlay. MoveKeys drains the overlay and
	/// re-enables the key at zero, and presses during that cooldown are ignored.
	/// </summary>
	public void TouchKey(int position) {
		if(!allKeys[position].active) {
			return;
		}

		SoundManager.Play("click01");
		allKeys[position].active = false;
		allKeys[position].key.GetComponent<Button>().enabled = false;
		allKeys[position].reload.GetComponent<Image>().fillAmount = 1.0f;
		Vector2 keyPos = allKeys[position].key.transform.position;
		AddKey(allKeys[position].keyS, keyPos);
	}

	void AddKey(string key, Vector2 pos) {
		var d = goStack.Get();
		d.GetComponentInChildren<TextMesh>().text = key;
		d.transform.position = pos;
		// Clears the trail after moving, so a recycled object does not draw a streak from its last
		// location.
		d.GetComponent<TrailRenderer>().Clear();
		d.SetActive(true);
		keys.Add(d);
	}

	void AddKeyTop(int lm, int pos) {
		keysTopSpawned++;
		var d = goStackTop.Get();
		// Picks a random x inside lane pos of lm equal slices of the view's top edge; lm 3 and pos
		// 1 give a viewport x between 0.333 and 0.667. The spawn is then nudged one mesh width
		// toward world x zero.
		var rndP = Camera.main.ViewportToWorldPoint(new Vector3(Random.Range((float)pos / lm, (float)(pos + 1) / lm), 1,0));
        if (rndP.x < 0)
		{
			rndP.x += d.GetComponent<MeshRenderer>().bounds.size.x;
        } else
		{
			rndP.x -= d.GetComponent<MeshRenderer>().bounds.size.x;
		}

		// Integer Random.Range excludes the upper bound, so values run 0 to 1 at first, 0 to 2
		// above 20, 0 to 4 above 30 and 0 to 9 above 60.
		int maxKeyNumber = 2;
		if(score > 20) {
			maxKeyNumber = 3;
		}
		if(score > 30) {
			maxKeyNumber = 5;
		}
		if(score > 60) {
			maxKeyNumber = 10;
		}
		int n = Random.Range(0, maxKeyNumber);
		bool isSecretKey = false;

		// Above score 45, every fourth spawn (every third above 200) copies a random keyboard
		// character and falls in white above that key's column.
		if(score > 45) {
			int maxSecretKey = 4;
			if(score > 200) {
				maxSecretKey = 3;
			}
			if(keysTopSpawned % maxSecretKey == 0) {
				isSecretKey = true;
				int kNumber = Random.Range(0, allKeys.Count);
				d.GetComponent<TextMesh>().text = allKeys[kNumber].key.GetComponentInChildren<Text>().text;
				d.transform.position = new Vector3(allKeys[kNumber].key.transform.position.x, rndP.y, rndP.z);
				d.GetComponent<TextMesh>().color = Color.white;
			}				
		}

		// Above score 50, every 20th spawn is prize 1 or 2, and otherwise every 125th is prize 0.
		// A spawn that is already secret keeps its secret text and position.
		bool isPrize = false;
		if(score > 50) {
			if(keysTopSpawned % 20 == 0) {
				isPrize = true;
				n = Random.Range(1, 3);
			} else {
				if(keysTopSpawned % 125 == 0) {
					isPrize = true;
					n = 0;
				}
			}
		}

		if(!isSecretKey) {
			if(!isPrize) {
				d.GetComponent<TextMesh>().text = n.ToString();
				d.GetComponent<TextMesh>().color = d.GetComponent<KeyController>().activeColor;
			} else {
				d.GetComponent<TextMesh>().text = prizes[n].ToString();
			}
			d.transform.position = rndP;
		}

		d.SetActive(true);
		keysTop.Add(d);
	}

	/// <summary>
	/// Ends every cooldown at once; called when a round starts.
	/// </summary>
	void RestoreKeyBoard() {
		for(int i = 0;i< allKeys.Count;i++) {
			if(allKeys[i] != null && !allKeys[i].active) {
				allKeys[i].reload.GetComponent<Image>().fillAmount = 0.0f;
				allKeys[i].active = true;
				allKeys[i].key.GetComponent<Button>().enabled = true;
			}
		}
	}

	/// <summary>
	/// Lives are capped at five, matching the five life icons that CheckLife toggles.
	/// </summary>
	void AddLife() {
		currentLife++;
		if(currentLife > 5) {
			currentLife = 5;
		}
		CheckLife();
	}

	public void AddExplosion(GameObject key, GameObject keyTop, bool destroyAll = false, string keyText = "") {
		// The integer range gives 1 to 14: values 1 to 9 become crack01 to crack09, and 10 to 14
		// become crack10 to crack14.
		int rndSound = Random.Range(1, 15);
		string soundName = "crack0" + rndSound;
		if(rndSound > 9) {
			soundName = "crack" + rndSound;
		}
		SoundManager.Play(soundName);
		var d = GetInstance().goStackExplosions.Get();
		d.transform.position = key.transform.position;
		d.SetActive(true);
		explosions.Add(d);
		// destroyAll also removes the falling key that was hit. The prize effect is applied only
		// after the score rises.
		if(destroyAll) {
			keyTop.SetActive(false);
			keysTop.Remove(keyTop);
		}
		key.SetActive(false);
		keys.Remove(key);
		score++;
		count.text = "" + score;

		if(keyText.Contains(prizes[0].ToString())) {
			AddLife();
		} else {
			if(keyText.Contains(prizes[1].ToString())) {
				// Walks backward so that removing from keysTop does not skip the next entry.
				for(int i = keysTop.Count - 1; i >= 0; i--) {
					if(keysTop[i] != null && keysTop[i].activeSelf) {
						if(LanguageController.GetString("line1").Contains(keysTop[i].GetComponent<TextMesh>().text)) {
							keysTop[i].SetActive(false);
							keysTop.Remove(keysTop[i]);
						}
					}
				}
			} else {
				if(keyText.Contains(prizes[2].ToString())) {
					StopAllCoroutines();
					for(int i = 0;i< keysTop.Count;i++) {
						if(keysTop[i] != null && keysTop[i].activeSelf) {
							// Each live falling key moves up by 30% of the world y at the top of
							// the view.
							keysTop[i].transform.position = new Vector3(keysTop[i].transform.position.x, keysTop[i].transform.position.y + Camera.main.ViewportToWorldPoint(new Vector3(0,1,0)).y * 0.3f, keysTop[i].transform.position.z);
						}
					}
					// Spawning restarts at twice the base interval, and this slower rate lasts
					// until a new round stops all coroutines.
					StartCoroutine(AddK(timeToAdd * 2));
				}
			}
		}
	}

	IEnumerator StopDouble() {
		yield return new WaitForSeconds(10);
		doubleX = false;
	}

	/// <summary>
	/// Spawns a wave after each wait until mainScreen turns true. A nonzero time fixes the
	/// interval; otherwise it is timeToAdd, or 1.5 times that above score 100 (0.6 s with the
	/// default 0.4).
	/// </summary>
	IEnumerator AddK(float time = 0) {
		while(!mainScreen) {
			if(time != 0) {
				yield return new WaitForSeconds(time);
			} else {
				if(score > 100)
					yield return new WaitForSeconds(timeToAdd * 1.5f);
				else
					yield return new WaitForSeconds(timeToAdd);
			}
			AddKeyAll();
		}
	}

	void AddKeyAll() {
		int maxCount = 4;
		if(score > 50) {
			maxCount = 6;
		}
		// A wave has 2 or 3 keys, or 2 to 5 above score 50. The wave size is also the lane count,
		// so each key gets its own slice of the width.
		int r = Random.Range(2, maxCount);
		for(int j = 0;j< r;j++) {
			AddKeyTop(r, j);
		}
	}

	void MoveKeys() {
		// Falling speed becomes 10% faster above score 200 and 20% faster above 500, always scaled
		// from the original value.
		if(score > 200) {
			moveSpeedKeyTop = moveSpeedKeyTopOrig * 1.1f;
		}
		if(score > 500) {
			moveSpeedKeyTop = moveSpeedKeyTopOrig * 1.2f;
		}

        // Rising keys that reach within 0.1 units of the top of the view without a hit are
        // recycled. The loop runs backward because entries are removed during it.
        for (int i = keys.Count - 1; i >= 0; i--) {
			if(keys[i] != null && keys[i].activeSelf) {
				Vector2 nextPosKey = Camera.main.ViewportToWorldPoint(new Vector3(0,1,0));
				nextPosKey.x = keys[i].transform.position.x;
				keys[i].transform.position = Vector2.MoveTowards(keys[i].transform.position, nextPosKey, moveSpeedKey * Time.deltaTime);
				if(Vector2.Distance(keys[i].transform.position, nextPosKey) < 0.1f) {
					keys[i].SetActive(false);
					keys.Remove(keys[i]);
				}
			}
		}

		for(int i = keysTop.Count - 1; i >= 0; i--) {
			if(keysTop[i] != null && keysTop[i].activeSelf) {
				Vector2 p = keyboard.transform.position;
				p.x = keysTop[i].transform.position.x;

				var posY = Camera.main.WorldToScreenPoint(p);
				// The target height comes from the keyboard position raised one and a half rows
				// (key height plus row spacing) in screen space, then offset by half the key's
				// mesh height.
				posY.y +=  (sizeKeyY +  keyboard.GetComponent<VerticalLayoutGroup>().spacing) * 1.5f;
				p.y -= (Camera.main.ScreenToWorldPoint(posY).y + (keysTop[i].GetComponent<MeshRenderer>().bounds.size.y / 2));

				// Keys whose text appears in line1 fall slower by their number, so 4 moves at a
				// quarter of the speed. Zero and all other texts use full speed.
				int numSpeed = 1;
				if(LanguageController.GetString("line1").Contains(keysTop[i].GetComponent<TextMesh>().text)) {
					numSpeed = int.Parse(Regex.Replace(keysTop[i].GetComponent<TextMesh>().text, "[^0-9]", ""));
				}
				if(numSpeed == 0) {
					numSpeed = 1;
				}
				keysTop[i].transform.position = Vector2.MoveTowards(keysTop[i].transform.position, p, (moveSpeedKeyTop / numSpeed) * Time.deltaTime);
				if(Vector2.Distance(keysTop[i].transform.position, p) < 0.1f) {
					// Only non-prize keys cost a life when they reach the keyboard.
					if(!prizes.Contains(keysTop[i].GetComponent<TextMesh>().text)) {
						AddLoose();
					}
					keysTop[i].SetActive(false);
					keysTop.Remove(keysTop[i]);
				}
			}
		}

		for(int i = 0;i< allKeys.Count;i++) {
			if(allKeys[i] != null && !allKeys[i].active) {
				allKeys[i].reload.GetComponent<Image>().fillAmount -= reloadTime * Time.deltaTime;
				if(allKeys[i].reload.GetComponent<Image>().fillAmount <= 0) {
					allKeys[i].active = true;
					allKeys[i].key.GetComponent<Button>().enabled = true;
				}
			}
		}
	}

	/// <summary>
	/// At zero lives the round ends by switching to the share menu.
	/// </summary>
	void AddLoose() {
		currentLife--;
		CheckLife();
		if(currentLife <= 0) {
			MainController.GetInstance().ShowScreen(Enums.ScreenState.ShareMenu);
		}
	}

	void CheckLife() {
		// Hides all five icons first and then shows the first currentLife of them, so the icons
		// match the count.
		for(int i = 1; i <= 5; i++) {
			SFun.getChildGameObject(MainController.GetInstance().gameMenu, "life" + i).SetActive(false);
		}
		for(int i = 1; i <= currentLife; i++) {
			SFun.getChildGameObject(MainController.GetInstance().gameMenu, "life" + i).SetActive(true);
		}
	}

	public void ShowScreen(Enums.ScreenState currentScreen) {
		switch (currentScreen) {
			case Enums.ScreenState.StartScreen:
				mainScreen = true;
			break;
			case Enums.ScreenState.GameScreen:
				// Resets score, time, lives, speed, pools and lists before clearing mainScreen.
				// The flag must be cleared before AddK starts, or its loop would exit at once. The
				// first wave spawns immediately rather than after the first wait.
				StopAllCoroutines();
				RestoreKeyBoard();
				doubleX = false;
				score = 0;
				timer = 0;
				currentLife = 5;
				keysTopSpawned = 0;
				CheckLife();
			moveSpeedKeyTop = moveSpeedKeyTopOrig;
			timeText.text = "00:00";

			count.text = "" + score;
				goStack.Reset();
				goStackTop.Reset();
				goStackExplosions.Reset();
				keys.Clear();
				keysTop.Clear();
				explosions.Clear();
				mainScreen = false;
				AddKeyAll();
				StartCoroutine(AddK());
			break;
			case Enums.ScreenState.ShareMenu:
				mainScreen = true;
			break;
		}
	}
}

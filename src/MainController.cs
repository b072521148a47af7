using UnityEngine;

/// <summary>
/// Singleton that shows one screen for each Enums.ScreenState and hands the state on to Manager, which starts
/// or stops the round.
/// </summary>
public class MainController : MonoBehaviour {
	public GameObject startScreen;
	public GameObject chooseScreen;
	public GameObject gameScreen;
	public GameObject shareMenu;

	// The HUD with the score, the time and the lives; it stays in view on the share menu.
	public GameObject gameMenu;

	public static MainController instance = null;

	public static MainController GetInstance() {
		return instance;
	}

	void Awake() {
		if(GetInstance() == null) {
			instance = this;
		}
	}

	void Start () {
		ShowScreen(Enums.ScreenState.StartScreen);
	}

	public void ShowScreen(Enums.ScreenState state) {
		startScreen.SetActive(state == Enums.ScreenState.StartScreen);
		chooseScreen.SetActive(state == Enums.ScreenState.ChooseScreen);
		gameScreen.SetActive(state == Enums.ScreenState.GameScreen);
		shareMenu.SetActive(state == Enums.ScreenState.ShareMenu);
		gameMenu.SetActive(state == Enums.ScreenState.GameScreen || state == Enums.ScreenState.ShareMenu);
		Manager.GetInstance().ShowScreen(state);
	}
}

/*
 * Nests the ScreenState enum, whose four values name the start, choose, game and share-menu
 * screens.
 */
using UnityEngine;

public class Enums { 
	public enum ScreenState{StartScreen, ChooseScreen, GameScreen, ShareMenu};
}

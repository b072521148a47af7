/*
 * Checks scene-level behaviour: the loading bar fills without going back until the main scene
 * opens, title and logo follow the system language, and SFun's helpers handle ad timing, hex
 * colours, sprite textures and child lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SceneTests {
	[Fact]
	public void LoadingFillsItsBarAndOpensTheGame() {
		Engine.Load("Loading");
		var bar = UnityEngine.Object.FindObjectOfType<SceneLoading>().loadingBar;
		var fills = new List<float>();
		for (int i = 0; i < 100 && MainController.GetInstance() == null; i++) {
			Host.Run(Host.frameTime);
			fills.Add(bar.fillAmount);
		}
		Assert.True(MainController.GetInstance() != null);
		// The fill never decreases and peaks at 0.9 to three decimals, so it stops short of 1.
		Assert.Equal(fills.OrderBy(f => f), fills);
		Assert.Equal(0.9f, fills.Max(), 3);
	}

	[Fact]
	public void LocalizeTextAndImage() {
		foreach (var language in new[] { SystemLanguage.Russian, SystemLanguage.English }) {
			Game.Start(language);
			var start = MainController.GetInstance().startScreen;
			var title = SFun.getChildGameObject(start, "title");
			var logo = SFun.getChildGameObject(start, "logo");
			var ru = language == SystemLanguage.Russian;
			// The Russian text turns NEWLINE markers into line breaks.
			Assert.Equal(ru ? title.GetComponent<LocalizeText>().text_ru.Replace("NEWLINE", "\n") : "Shoot by keys!", title.GetComponent<Text>().text);
			Assert.Equal(ru, logo.GetComponent<Image>().sprite == logo.GetComponent<LocalizeImage>().ruSprite);
		}
	}
}

public class SFunTests {
	[Fact]
	public void CheckRenvanexAdShow() {
		Assert.True(SFun.checkRenvanexAdShow());
		// The time is stored as a DateTime.ToBinary string: no entry, or one 6 minutes old, allows
		// a show, while 3 minutes is too soon.
		PlayerPrefs.SetString("wazzad_showtime", DateTime.Now.AddMinutes(-3).ToBinary().ToString());
		Assert.False(SFun.checkRenvanexAdShow());
		PlayerPrefs.SetString("wazzad_showtime", DateTime.Now.AddMinutes(-6).ToBinary().ToString());
		Assert.True(SFun.checkRenvanexAdShow());
	}

	[Fact]
	public void HexColors() {
		// ColorToHex leaves out alpha. Eight digits give alpha 0x40 = 64, and six give 255.
		Assert.Equal("FF8000", SFun.ColorToHex(new Color32(255, 128, 0, 10)));
		Color32 withAlpha = SFun.HexToColor("FF800040");
		Color32 opaque = SFun.HexToColor("FF8000");
		Assert.Equal((255, 128, 0, 64), (withAlpha.r, withAlpha.g, withAlpha.b, withAlpha.a));
		Assert.Equal(255, opaque.a);
	}

	[Fact]
	public void TextureFromSprite() {
		var texture = new Texture2D(4, 2);
		// Pixel i gets red i/10, filled row by row in a texture 4 wide, so the rect at x 2 with
		// width 2 covers 0.2, 0.3, 0.6 and 0.7. The whole rect gives back the same texture.
		texture.SetPixels(Enumerable.Range(0, 8).Select(i => new Color(i / 10f, 0, 0)).ToArray());
		var part = SFun.textureFromSprite(Sprite.Create(texture, new Rect(2, 0, 2, 2), new Vector2(0, 0)));
		Assert.Equal(new[] { 0.2f, 0.3f, 0.6f, 0.7f }, part.GetPixels(0, 0, 2, 2).Select(c => c.r));
		var row = SFun.textureFromSprite(Sprite.Create(texture, new Rect(0, 1, 4, 1), new Vector2(0, 0)));
		Assert.Equal(new[] { 0.4f, 0.5f, 0.6f, 0.7f }, row.GetPixels(0, 0, 4, 1).Select(c => c.r));
		Assert.Same(texture, SFun.textureFromSprite(Sprite.Create(texture, new Rect(0, 0, 4, 2), new Vector2(0, 0))));
	}

	[Fact]
	public void GetChildGameObject() {
		var root = new GameObject("root");
		var child = new GameObject("child");
		var grandchild = new GameObject("grandchild");
		child.transform.SetParent(root.transform);
		grandchild.transform.SetParent(child.transform);
		child.SetActive(false);
		// The grandchild is found through an inactive child, so the search goes below the first
		// level and includes inactive objects.
		Assert.Same(grandchild, SFun.getChildGameObject(root, "grandchild"));
		Assert.Null(SFun.getChildGameObject(root, "none"));
	}
}

/*
 * Checks the game's Android side through the stubs: sharing text or an image, the rewarded video
 * online and offline, and AndroidExtras' toasts, dialogs and answers. The assertions read what the
 * stubs record, such as the last started intent, or the console text that Game.Log captures.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class AndroidTests {
	/// <summary>
	/// Looks up the named extra on the last started intent; First throws when the key is missing,
	/// which fails the test.
	/// </summary>
	static object Extra(string key) { return AndroidJavaObject.lastStarted.extras.First(e => e.Key == key).Value; }

	[Fact]
	public void SharingText() {
		var m = Game.Start();
		m.score = 7;
		Host.Line("share");
		Assert.Equal(("android.intent.action.SEND", "text/plain"), (AndroidJavaObject.lastStarted.action, AndroidJavaObject.lastStarted.type));
		Assert.Equal(LanguageController.GetString("share") + 7, Extra("android.intent.extra.TEXT"));

		// Cleared so that a null after the editor run shows that share started no intent there.
		AndroidJavaObject.lastStarted = null;
		Application.isEditor = true;
		Host.Line("share");
		Application.isEditor = false;
		Assert.Null(AndroidJavaObject.lastStarted);
	}

	[Fact]
	public void SharingTextWithAnImage() {
		Game.Start();
		var path = Path.Combine(Application.persistentDataPath, "shot.png");
		// Deleted first so that the PNG signature check reads a file written by this run.
		File.Delete(path);
		Object.FindObjectOfType<Share>().OnShareTextWithImage("look", new Texture2D(2, 2), "shot");
		Host.Run(Host.frameTime);
		Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(path).Take(4));
		Assert.Equal("look", Extra("android.intent.extra.TEXT"));
		Assert.Equal("file://" + path, Extra("android.intent.extra.STREAM").ToString());
	}

	// A server on this machine that answers every request, as the internet would.
	static WebProxy Online() {
		// Port 0 lets the system pick a free port, which is read back from LocalEndpoint for the
		// proxy address.
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		Task.Run(() => {
			while (true) {
				using (var client = listener.AcceptTcpClient()) {
					client.GetStream().ReadAtLeast(new byte[4096], 1, false);
					client.GetStream().Write("HTTP/1.1 200 OK\r\nContent-Length: 0\r\nConnection: close\r\n\r\n"u8);
				}
			}
		});
		return new WebProxy("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
	}

	/// <summary>
	/// Sets isInternetConnected to the opposite of what the network allows, waits until it matches,
	/// restores the closed proxy, then returns the console output of the video command.
	/// </summary>
	static string Video(bool online, ShowResult result = ShowResult.Finished) {
		var offline = HttpClient.DefaultProxy;
		if (online) {
			HttpClient.DefaultProxy = Online();
		}
		ShowUnityAd.isInternetConnected = !online;
		Advertisement.result = result;
		Game.Start();
		Game.Until(() => ShowUnityAd.isInternetConnected == online);
		HttpClient.DefaultProxy = offline;
		var log = Game.Log(() => Host.Line("video"));
		Advertisement.result = ShowResult.Finished;
		return log;
	}

	[Fact]
	public void WatchingAVideo() {
		var toast = "toast: " + LanguageController.GetString("unity_failed");
		var offline = Video(false);
		Assert.Contains(toast, offline);
		Assert.DoesNotContain("ad:", offline);
		var online = Video(true);
		Assert.Contains("ad: rewardedVideoZone", online);
		Assert.DoesNotContain("toast:", online);
		Assert.Contains(toast, Video(true, ShowResult.Failed));
	}

	[Fact]
	public void AndroidExtrasShowsAndAnswers() {
		Game.Start();
		var extras = Object.FindObjectOfType<AndroidExtras>();
		var log = Game.Log(() => {
			extras.showToast("hi");
			extras.showAlertDialog("Save?", "Yes");
			extras.showAlertDialog("Save?", "Yes", "No");
			UnityAndroidExtras.Answer(true);
			UnityAndroidExtras.Answer(false);
			extras.enabled = false;
			UnityAndroidExtras.Answer(true);
			UnityAndroidExtras.Answer(false);
		});
		// The two answers given after enabled is set to false log nothing, so only five lines
		// remain.
		Assert.Equal(new[] { "toast: hi", "alert: Save? [Yes]", "alert: Save? [Yes] [No]", "positive clicked", "negative clicked" }, log.Split('\n', System.StringSplitOptions.RemoveEmptyEntries));
	}
}

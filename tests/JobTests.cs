/*
 * Runs the game's scripts through the host in example/Program.cs, typing the same commands a
 * player would and then reading back the objects and the said lines. Each test class derives from
 * Jobs, whose constructor deletes the saved settings file and clears the said lines and the quit
 * flag, so every test starts from the same disk state. Each scene command builds its scene anew,
 * but the scripts' static fields survive between loads, so tests that depend on them set them
 * first. Tests run one at a time because the engine's objects, clock and queues are static.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test drives the scenes that the start builds, with the commands typed at the start.</summary>
public abstract class Jobs {
	/// <summary>
	/// Static fields such as HomeManager.mute and GameManager.admod are not reset here; tests that
	/// rely on them set them themselves.
	/// </summary>
	protected Jobs() {
		File.Delete(PlayerPrefs.file);
		Engine.said.Clear();
		Program.quit = false;
	}

	/// <summary>
	/// Runs each line in order and joins the screens, so a test can search every said line at once.
	/// </summary>
	protected static string Run(params string[] lines) => string.Concat(lines.Select(Program.Run));
	protected static GameObject Obj(string name) => Engine.objects.First(o => o.name == name);
	/// <summary>
	/// Takes the first object in creation order that has a T; First throws if none does.
	/// </summary>
	protected static T Get<T>() where T : class => Engine.objects.Select(o => o.GetComponent<T>()).First(c => c != null);
	protected static string Shown(string name) => Obj(name).GetComponent<UI2DSprite>().sprite2D.name;
	protected static string Face(GameObject dice, string child) => dice.transform.FindChild(child).GetComponent<SpriteRenderer>().sprite.name;
	/// <summary>
	/// Each scene makes its manager first with an AudioSource on it, so this is the scene's music
	/// source.
	/// </summary>
	protected static AudioSource Music => Get<AudioSource>();
}

public class SceneTests : Jobs {
	[Fact]
	public void EachSceneBuildsAndStarts() {
		foreach (string scene in new[] { "home", "game", "leaderboard" }) {
			Run("scene " + scene);
			Assert.True(Music.isPlaying);
		}
	}
}

public class HomeTests : Jobs {
	[Fact]
	public void OpeningReadsSavedSettings() {
		Run("scene home");
		Assert.True(Music.isPlaying && Music.loop);
		Assert.Equal("vibrate", Obj("btnvibrate").GetComponent<Image>().sprite.name);
		Assert.Equal("sound", Obj("btnmute").GetComponent<Image>().sprite.name);
		Assert.False(Obj("dialog").activeSelf || Obj("COVER").activeSelf);

		// Saved straight to the file; muting in the game scene saves mute as 1, and the home scene
		// then reads both settings.
		PlayerPrefs.SetInt("vibrate", 0);
		Run("scene game", "tap GameManager.Mute", "scene home");
		Assert.False(Music.isPlaying);
		Assert.Equal("unvibrate", Obj("btnvibrate").GetComponent<Image>().sprite.name);
		Assert.Equal("mute", Obj("btnmute").GetComponent<Image>().sprite.name);
	}

	[Fact]
	public void EscapeOpensTheQuitDialogOnceUntilCancelled() {
		Run("scene home", "key Escape");
		Assert.True(Obj("dialog").activeSelf && Obj("COVER").activeSelf);
		Run("tap HomeManager.CancelQuit");
		Assert.False(Obj("dialog").activeSelf || Obj("COVER").activeSelf);
		Run("key Escape");
		Assert.True(Obj("dialog").activeSelf);
		Assert.False(Program.quit);
		Assert.Contains("> quit", Run("tap HomeManager.QuitGame"));
		Assert.True(Program.quit);
	}

	[Fact]
	public void MusicStopsAndStartsLooping() {
		Run("scene home", "tap HomeManager.StopMusic");
		Assert.False(Music.isPlaying);
		Run("tap HomeManager.PlayMusic");
		Assert.True(Music.isPlaying && Music.loop);
	}

	[Fact]
	public void LeaderboardMusicFollowsHomeMute() {
		// Set directly on the static field, which the leaderboard follows even with no saved
		// setting.
		HomeManager.mute = 1;
		Run("scene leaderboard");
		Assert.False(Music.isPlaying);
		HomeManager.mute = 0;
		Run("scene leaderboard");
		Assert.True(Music.isPlaying && Music.loop);
	}
}

public class GameTests : Jobs {
	GameManager Game => Get<GameManager>();
	int[] Kq => new[] { Game.kq1, Game.kq2, Game.kq3 };

	[Fact]
	public void OpeningShowsShakeFaceFourMusicAndOneBanner() {
		// Cleared so that the banner is made; the second load keeps the static value, so that time
		// the banner is only shown.
		GameManager.admod = null;
		string screen = Run("scene game");
		Assert.True(Obj("btnXoc").activeSelf && Obj("btnMute").activeSelf);
		Assert.False(Obj("btnMo").activeSelf || Obj("dia").activeSelf || Obj("btnSound").activeSelf);
		Assert.All(new[] { "result1", "result2", "result3" }, r => Assert.Equal("4", Shown(r)));
		Assert.Equal(new[] { "n4", "n6", "n5" }, new[] { "1", "2", "3" }.Select(c => Face(Obj("xingau2"), c)));
		Assert.Contains(Music.clip.name, new[] { "home", "main" });
		Assert.True(Music.isPlaying && Music.loop);
		Assert.Contains("> banner made", screen);
		Assert.Contains("> banner shown", screen);

		PlayerPrefs.SetInt("mute", 1);
		screen = Run("scene game");
		Assert.DoesNotContain("banner made", screen);
		Assert.Contains("> banner shown", screen);
		Assert.False(Music.isPlaying);
		Assert.True(Obj("btnSound").activeSelf);
		Assert.False(Obj("btnMute").activeSelf);
	}

	[Fact]
	public void ShakeRollsThreeDiceOnceUntilOpened() {
		Run("scene game");
		// A reading of (0, -1, 0) has sqrMagnitude 1 and does not roll; (1.2, 0.9, 0) has 1.44 +
		// 0.81 = 2.25 and does.
		Assert.DoesNotContain("vibrate", Run("shake 0 -1 0"));
		Assert.False(Obj("dia").activeSelf);

		string screen = Run("shake 1.2 0.9 0");
		Assert.Contains("> play dice", screen);
		Assert.Contains("> vibrate", screen);
		Assert.True(Obj("dia").activeSelf && Obj("btnMo").activeSelf);
		Assert.False(Obj("btnXoc").activeSelf);
		Assert.All(Kq, k => Assert.InRange(k, 1, 6));
		// The first die shows the second result, the second die the first, and the third die the
		// third.
		int[] shown = { Game.kq2, Game.kq1, Game.kq3 };
		for (int i = 0; i < 3; i++) {
			var faces = new[] { "1", "2", "3" }.Select(c => Face(Obj("xingau" + (i + 1)), c)).ToArray();
			Assert.Equal("n" + shown[i], faces[0]);
			Assert.Equal(3, faces.Distinct().Count());
		}

		int[] rolled = Kq;
		// A second shake before opening plays the dice sound again but keeps the results.
		screen = Run("tap GameManager.Xoc", "shake 1.2 0.9 0");
		Assert.Contains("> play dice", screen);
		Assert.Equal(rolled, Kq);
	}

	[Fact]
	public void OpenShowsTheRollOnlyAfterAShake() {
		// Opening before any shake keeps the default face 4 and still hides the open button.
		Run("scene game", "tap GameManager.Mo");
		Assert.Equal("4", Shown("result1"));
		Assert.False(Obj("btnMo").activeSelf);

		Run("tap GameManager.Xoc", "tap GameManager.Mo");
		Assert.Equal(Kq.Select(k => k.ToString()), new[] { "result1", "result2", "result3" }.Select(Shown));
		Assert.False(Obj("dia").activeSelf || Obj("btnMo").activeSelf);
		Assert.True(Obj("btnXoc").activeSelf);
	}

	[Fact]
	public void EachRolledOneQueuesTheNextValueOfTheSequence() {
		int[] sequence = { 2, 4, 6, 1, 3 };
		int queued = -1, ones = 0;
		Run("scene game");
		// A roll holds a one with chance 1 - (5/6)^3, about 0.42, so 300 rolls give about 126
		// ones, far more than the five needed to wrap the sequence.
		for (int roll = 0; roll < 300; roll++) {
			Run("tap GameManager.Xoc", "tap GameManager.Mo");
			if (queued > 0) Assert.Contains(queued, Kq);
			// The count modulo 5 wraps the five values: the sixth one queues 2 again.
			queued = Kq.Contains(1) ? sequence[ones++ % 5] : -1;
		}
		Assert.True(ones > 5, "the sequence should have started again");
	}

	[Fact]
	public void MuteTogglesSavesAndSilencesDice() {
		Run("scene game", "tap GameManager.Mute");
		Assert.False(Music.isPlaying);
		Assert.Equal(1, PlayerPrefs.GetInt("mute", 0));
		Assert.True(Obj("btnSound").activeSelf);
		Assert.False(Obj("btnMute").activeSelf);
		string screen = Run("tap GameManager.Xoc");
		Assert.Contains("> vibrate", screen);
		Assert.DoesNotContain("play dice", screen);

		Run("scene game");
		Assert.False(Music.isPlaying);
		Run("tap GameManager.Mute");
		Assert.True(Music.isPlaying && Music.loop);
		Assert.Equal(0, PlayerPrefs.GetInt("mute", 1));
		Assert.True(Obj("btnMute").activeSelf);
		Assert.False(Obj("btnSound").activeSelf);
	}

	[Fact]
	public void ExitAndEscapeEndTheGame() {
		Run("scene game", "tap GameManager.Exit");
		Assert.True(Program.quit);
		// The constructor runs once per test, so the flag is reset by hand before the second way
		// out.
		Program.quit = false;
		Run("scene game", "key Escape");
		Assert.True(Program.quit);
	}

	[Fact]
	public void AdButtonsReachThePlugin() {
		Run("scene game");
		Assert.Contains("> banner shown", Run("tap GameManager.ShowBannerAdvertisement"));
		Assert.Contains("> interstitial", Run("tap GameManager.ShowInterstitial"));
	}
}

public class PlateAndScoreTests : Jobs {
	static UIAnchor Anchor(string name) => Obj(name).GetComponent<UIAnchor>();

	[Fact]
	public void UpdiaSlidesTheCoverInThenShakesThePlateGroup() {
		Run("scene game", "tap DiChuyenDia.Updia");
		Assert.True(Obj("vodia").GetComponent<UI2DSprite>().enabled);
		Assert.InRange(Anchor("vodia").relativeOffset.x, -0.8f, -0.79f);
		var shake = new System.Collections.Generic.List<string>();
		string heard = "";
		for (int frame = 0; frame < 100; frame++) {
			// wait 0.02 runs exactly one frame, so each pass samples a single frame.
			heard += Run("wait 0.02");
			var o = Anchor("xocdia").relativeOffset;
			// Offsets are kept only while the day and cover anchors are both off, which is the
			// shaking stage.
			if (!Anchor("day").enabled && !Anchor("vodia").enabled) shake.Add(System.FormattableString.Invariant($"({o.x:0.###}, {o.y:0.###})"));
		}
		// Each stage steps 0.01 a frame on each axis toward (0.01, 0.024), (-0.01, 0.022), (-0.015, 0.024)
		// and (0, 0) in turn, clamps to the target, and the next stage takes its first step in the same frame.
		Assert.Equal("(0.01, 0.01) (0.01, 0.02) (0.01, 0.03) (0, 0.014) (-0.01, 0.022) (-0.02, 0.032) (-0.005, 0.014) (0.005, 0.004) (0, -0.006)",
			string.Join(" ", shake));
		Assert.Equal(new Vector2(0, 0), Anchor("xocdia").relativeOffset);
		Assert.Equal(new Vector2(0, 0), Anchor("vodia").relativeOffset);
		Assert.True(Anchor("day").enabled && Anchor("vodia").enabled);
		Assert.Single(heard.Split('\n'), l => l == "> heard daxong");
	}

	[Fact]
	public void ModiaSlidesTheCoverAwayAndResetsIt() {
		// Two seconds of frames let the slide in finish before Modia starts the slide out.
		Run("scene game", "tap DiChuyenDia.Updia", "wait 2", "tap DiChuyenDia.Modia");
		Assert.True(Anchor("vodia").relativeOffset.x < 0);
		Run("wait 2");
		Assert.False(Obj("vodia").GetComponent<UI2DSprite>().enabled);
		Assert.Equal(new Vector2(0, 0), Anchor("vodia").relativeOffset);
	}

	[Fact]
	public void ScoreTextRisesEasedThenGoes() {
		Run("scene game");
		var renderer = Get<MeshRenderer>();
		Assert.Equal(("Default", 20), (renderer.sortingLayerName, renderer.sortingOrder));
		// Counting the load's own frame, the text is still there after 1 + 20 + 19 = 40 frames
		// (0.8 s) and gone after 42 (0.84 s).
		Run("wait 0.4");
		Assert.InRange(Obj("diem").transform.position.y, 0.08f, 0.12f);
		Run("wait 0.38");
		Assert.Contains(Engine.objects, o => o.name == "diem");
		Run("wait 0.04");
		Assert.DoesNotContain(Engine.objects, o => o.name == "diem");
	}
}

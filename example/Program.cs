// The start: does Unity's part for the game's scripts. It builds the objects of the home, game and
// leaderboard scenes as the editor would, runs frames, takes typed commands and shows the screen as text.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Program {
	/// <summary>
	/// Set by the Application.quitting handler below; Main stops reading input once it is true, and
	/// tests read and reset it.
	/// </summary>
	public static bool quit;

	static Program() {
		// Invariant culture makes float.Parse read shake values such as 1.2 with a dot and makes
		// the 0.### formats in Screen write one, whatever the machine's locale.
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Application.quitting += () => { quit = true; Engine.Say("quit"); };
	}

	public static void Main() {
		Console.Write(Run("scene home"));
		// Ends at end of input or after a command made the game quit; the screen for that command
		// is still written first.
		for (string line; !quit && (line = Console.ReadLine()) != null;) {
			Console.Write(Run(line));
		}
	}

	/// <summary>One command, then a frame, then the screen as text.</summary>
	public static string Run(string line) {
		// A blank line gives an empty array, so FirstOrDefault is null and falls to the help text,
		// which returns before any frame runs.
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (w.FirstOrDefault()) {
		case "scene": Load(w[1]); break;
		case "tap": Tap(w[1]); break;
		case "shake": Input.acceleration = new Vector3(float.Parse(w[1]), float.Parse(w[2]), float.Parse(w[3])); break;
		case "key": Input.held.Add(Enum.Parse<KeyCode>(w[1])); break;
		// The frame after the switch is the last one, hence the count from 1: wait 0.4 gives 0.4 /
		// 0.02 = 20, so 19 frames here plus that one, 20 in all; wait 0.02 runs only that one.
		case "wait": for (int i = 1; i < Math.Round(float.Parse(w[1]) / Time.deltaTime); i++) Engine.Frame(); break;
		default: return "commands: scene home|game|leaderboard, tap Script.Method, shake X Y Z, key Escape, wait S\n";
		}
		Engine.Frame();
		// Shake and key input lasts for exactly one frame, the one just run.
		Input.acceleration = Vector3.zero;
		Input.held.Clear();
		return Screen();
	}

	/// <summary>Calls a public method of a script in the scene, as a button's OnClick does.</summary>
	static void Tap(string button) {
		string[] p = button.Split('.');
		// Searches every object, active or not, in creation order and takes the first component
		// whose type name matches; First throws when none does.
		var script = Engine.objects.SelectMany(o => o.components).First(c => c.GetType().Name == p[0]);
		// Only public methods are found, and the null argument list means the method must take no
		// parameters.
		script.GetType().GetMethod(p[1]).Invoke(script, null);
	}

	static GameObject Make(string name, Transform parent = null) => new GameObject(name) { transform = { parent = parent } };

	static void Music(GameObject o, string clip) {
		// Resources.Load gives null when no matching file exists, which leaves the clip null.
		o.AddComponent<AudioSource>().clip = Resources.Load(clip, typeof(AudioClip)) as AudioClip;
	}

	public static void Load(string scene) {
		// Objects of the previous scene are destroyed, but the scripts' static fields keep their
		// values across loads.
		Engine.Clear();
		if (scene == "home") {
			var m = Make("HomeManager");
			// Adding the script before its fields are set works for Start, which runs only in the
			// next Engine.Frame, after Load has set every field.
			var home = m.AddComponent<HomeManager>();
			Music(m, "Sound/home");
			home.btnvibrate = Make("btnvibrate");
			home.btnvibrate.AddComponent<Image>();
			home.btnmute = Make("btnmute");
			home.btnmute.AddComponent<Image>();
			home.dialog = Make("dialog");
			home.COVER = Make("COVER");
		} else if (scene == "game") {
			var m = Make("GameManager");
			var game = m.AddComponent<GameManager>();
			m.AddComponent<AudioSource>();
			m.AddComponent<AdMobPlugin>();
			game.dia = Make("dia");
			game.btnMo = Make("btnMo");
			game.btnXoc = Make("btnXoc");
			game.btnSound = Make("btnSound");
			game.btnMute = Make("btnMute");
			game.result1 = Make("result1");
			game.result2 = Make("result2");
			game.result3 = Make("result3");
			foreach (var r in new[] { game.result1, game.result2, game.result3 }) r.AddComponent<UI2DSprite>();
			game.xingau1 = Make("xingau1");
			game.xingau2 = Make("xingau2");
			game.xingau3 = Make("xingau3");
			foreach (var x in new[] { game.xingau1, game.xingau2, game.xingau3 }) {
				foreach (string n in new[] { "1", "2", "3" }) Make(n, x.transform).AddComponent<SpriteRenderer>();
			}
			var group = Make("xocdia");
			group.AddComponent<UIAnchor>();
			Make("day", group.transform).AddComponent<UIAnchor>();
			var cover = Make("vodia", group.transform);
			cover.AddComponent<UIAnchor>();
			cover.AddComponent<UI2DSprite>();
			// The handler writes a heard line each time Daxong fires; the plate test counts these
			// lines.
			cover.AddComponent<DiChuyenDia>().Daxong += o => Engine.Say("heard " + o);
			var diem = Make("diem");
			diem.AddComponent<MeshRenderer>();
			diem.AddComponent<DiemEffect>();
		} else if (scene == "leaderboard") {
			var m = Make("LeaderBoardManager");
			m.AddComponent<LeaderBoardManager>();
			Music(m, "Sound/home");
		}
	}

	/// <summary>
	/// Builds the path from the root down, such as xocdia/vodia for the cover.
	/// </summary>
	static string Name(Transform t) => t.parent == null ? t.gameObject.name : Name(t.parent) + "/" + t.gameObject.name;

	/// <summary>What was said in the frame, then each active object with what it shows.</summary>
	public static string Screen() {
		var s = new StringBuilder();
		foreach (string l in Engine.said) s.AppendLine("> " + l);
		Engine.said.Clear();
		// Objects under an inactive parent are left out, as inactive ones are.
		foreach (var o in Engine.objects.Where(o => o.activeInHierarchy)) {
			s.Append(Name(o.transform));
			// Height is printed only when it is not zero.
			if (o.transform.position.y != 0) s.Append($" at y {o.transform.position.y:0.###}");
			foreach (var c in o.components) {
				// Each component adds its text in the order it was added; a Transform or any
				// unlisted type adds nothing.
				s.Append(c switch {
					UI2DSprite u => !u.enabled ? " hidden" : u.sprite2D == null ? " shown" : " sprite " + u.sprite2D.name,
					Image i => " sprite " + i.sprite?.name,
					SpriteRenderer r => " sprite " + r.sprite?.name,
					UILabel l => " text " + l.text,
					UIAnchor a => $" offset ({a.relativeOffset.x:0.###}, {a.relativeOffset.y:0.###})" + (a.enabled ? "" : " off"),
					AudioSource a => $" music {a.clip?.name} {(a.isPlaying ? "playing" : "stopped")}{(a.loop ? " loop" : "")}",
					MeshRenderer m => $" layer {m.sortingLayerName} order {m.sortingOrder}",
					_ => "",
				});
			}
			s.AppendLine();
		}
		// A blank line closes each screen, so screens from several commands stay apart.
		return s.AppendLine().ToString();
	}
}

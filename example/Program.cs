// The start: plays the engine's part for one scene and prints what a player would see.
using System;
using UnityEngine;
using pumpkin.analytics;
using pumpkin.core;
using pumpkin.display;
using pumpkin.events;
using pumpkin.text;

/// <summary>
/// Passes the engine's per-frame Update to the navigation manager, which otherwise only moves when
/// update() is called.
/// </summary>
class MenuDriver : MonoBehaviour
{
	public ScreenAutoDirInteractionManager nav;

	void Update()
	{
		nav.update();
	}
}

static class Program
{
	static CivilianNPC addCivilian(string civId, CivilianNPC.NpcType npcType)
	{
		CivilianNPC civ = new GameObject(civId).AddComponent<CivilianNPC>();
		civ.civId = civId;
		civ.npcType = npcType;
		return civ;
	}

	static void Main()
	{
		// The capture at the end reports this 320x240 size, since a captured frame matches
		// Screen.width by Screen.height.
		Screen.SetResolution(320, 240, false);
		using var collector = new AnalyticsCollector();

		var cameraObject = new GameObject("Main Camera");
		cameraObject.AddComponent<Camera>().backgroundColor = new Color(0.2f, 0.3f, 0.5f);
		Stage stage = cameraObject.AddComponent<MovieClipOverlayCameraBehaviour>().stage;
		cameraObject.AddComponent<SceneDetectAwake>();

		var game = new GameObject("Game");
		game.AddComponent<GameDirector>();
		// civi_3 starts a frame before the NameDatabase exists, so it shows that a civilian
		// registered early still gets a name once the database starts.
		var civilians = new[] { addCivilian("civi_3", CivilianNPC.NpcType.Female) };
		Player.Frame(0.02f);

		game.AddComponent<NameDatabase>();
		var analytics = game.AddComponent<AnalyticsComponent>();
		// The collector's url plus "track" makes pushes arrive under the path /track.
		analytics.pushUrl = collector.url + "track";
		game.AddComponent<TouchInputHelper>();
		var capture = game.AddComponent<ScreenCaptureSession>();
		civilians = new[] { civilians[0], addCivilian("civi_1", CivilianNPC.NpcType.Male), addCivilian("chicken_normal", CivilianNPC.NpcType.Chicken), addCivilian("soldier_1", CivilianNPC.NpcType.Male) };
		Player.Frame(0.02f);
		foreach (CivilianNPC civ in civilians)
			Console.WriteLine("civilian " + civ.civId + ": " + civ.civName);

		var menu = new MovieClip();
		stage.addChild(menu);
		string[] names = { "btn_play", "btn_options", "btn_quit" };
		for (int i = 0; i < names.Length; i++) {
			var btn = new MovieClip(2);
			btn.name = names[i];
			btn.y = 40 + i * 50;
			btn.graphics.drawSolidRectangle(Color.white, 0, 0, 120, 40);
			btn.addEventListener(MouseEvent.CLICK, e => {
				string clicked = ((DisplayObject)e.target).name;
				Console.WriteLine("clicked " + clicked);
				Analytics.implementation.track("menu_click", CoreApplication.Hash("btn", clicked));
			});
			menu.addChild(btn);
		}
		var field = new TextField { name = "txt_player", text = "Player" };
		menu.addChild(field);

		var nav = new ScreenAutoDirInteractionManager(menu, "btn_play");
		nav.onSelectionChange = n => Console.WriteLine("selected " + (n.getCurrentFocus() == null ? "nothing" : n.getCurrentFocus().name));
		game.AddComponent<MenuDriver>().nav = nav;
		Console.WriteLine("default selection " + nav.getCurrentFocus().name);

		// Each press is followed by 0 so the manager sees separate presses; holding one value
		// moves the selection only once.
		foreach (float v in new[] { -1f, 0, -1f, 0, 1f, 0 }) {
			Input.SetAxisRaw("Vertical", v);
			Player.Frame(0.02f);
		}
		Input.Press(KeyCode.Return);
		Player.Frame(0.02f);

		// Focusing the field opens the touch keyboard with the field's text. Typed text is copied
		// back on the next frame, and Finish closes the keyboard.
		stage.focus = field;
		Console.WriteLine("keyboard open with '" + TouchScreenKeyboard.current.text + "'");
		TouchScreenKeyboard.current.text = "Player One";
		Player.Frame(0.02f);
		TouchScreenKeyboard.current.Finish();
		Player.Frame(0.02f);
		Console.WriteLine("field text '" + field.text + "', keyboard active " + TouchScreenKeyboard.current.active);

		// The push becomes due after pushInterval; the extra frame lets it reach the collector
		// before the list is read.
		Player.Frame(analytics.pushInterval);
		Player.Frame(0.02f);
		foreach (AnalyticsCollector.Post post in collector.received)
			Console.WriteLine("collector received " + post.path + ": t=" + post.fields["t"]);

		// The result arrives on the following frame, so one more frame must run before Main
		// returns.
		capture.captureFrame(result => Console.WriteLine("captured " + result.frames[0].width + "x" + result.frames[0].height + ", pixel " + result.frames[0].GetPixel(0, 0)));
		Player.Frame(0.02f);
	}
}

// The example: plays the engine's part. It builds the scene "Game" (blank placeholders for the art), runs the frames
// and turns the commands typed on standard input into the player's input (README.md lists them).
using System;
using System.Linq;
using UnityEngine;

static class Program {
	/// <summary>
	/// Only the name is set, and each GUI draw prints it, so the output of look and the tests tell
	/// the buttons apart by these names.
	/// </summary>
	static GUIStyle Style(string name) => new GUIStyle { name = name };

	static Texture2D Texture(string name) => new Texture2D { name = name };

	/// <summary>
	/// Each call makes a new array, so the ball template and the wagon template each hold their own
	/// five colours.
	/// </summary>
	static Color[] Colors() => new[] { new Color(1, 0, 0), new Color(0, 1, 0), new Color(0, 0, 1), new Color(1, 1, 0), new Color(1, 0, 1) };

	static void Game(string level) {
		// Camera.main finds the camera by this MainCamera tag.
		var camera = new GameObject("Main Camera") { tag = "MainCamera" };
		camera.transform.position = new Vector3(-1.7f, 20, -10);
		camera.AddComponent<Camera>();
		camera.AddComponent<AudioSource>();
		var move = camera.AddComponent<MoveCamera>();
		move.leftStyle = Style("left");
		move.rightStyle = Style("right");

		var menu = new GameObject("Menu").AddComponent<MenuEngine>();
		menu.startStyle = Style("start");
		menu.exitStyle = Style("exit");
		menu.audioStyle = Style("audio");
		menu.musicStyle = Style("music");
		menu.audioOn = Texture("audioOn");
		menu.audioOff = Texture("audioOff");
		menu.musicOn = Texture("musicOn");
		menu.musicOff = Texture("musicOff");

		var ball = new GameObject("ball") { tag = "ball" };
		ball.transform.position = new Vector3(-4, 9.5f, 0);
		ball.AddComponent<Renderer>().materials = new[] { new Material() };
		var collider = ball.AddComponent<ColliderObj>();
		collider.colors = Colors();
		collider.song = ball.AddComponent<AudioSource>();

		var vagon = new GameObject("vagon") { tag = "Vagon" };
		vagon.transform.position = new Vector3(9, 7.765741f, 4.025163f);
		var run = vagon.AddComponent<Run>();
		run.colors = Colors();
		// Passing vagon as the parent adds these objects to its children, so Instantiate copies
		// them along with the wagon.
		run.wheel1 = new GameObject("wheel1", vagon);
		run.wheel2 = new GameObject("wheel2", vagon);
		run.objRender = new GameObject("body", vagon);
		// With three materials, look prints three colours on each body line.
		run.objRender.AddComponent<Renderer>().materials = new[] { new Material(), new Material(), new Material() };
		// The hit Collider command finds this object by name, and Find returns the first match in
		// scene order.
		new GameObject("Collider", vagon);

		var engine = new GameObject("Game Engine").AddComponent<GameEngine>();
		engine.ball = ball;
		engine.vagon = vagon;
		engine.restartStyle = Style("restart");
		engine.restartStyle1 = Style("restart1");
		engine.backStyle = Style("back");
		engine.fontStyle = Style("font");

		var box = new GameObject("Box");
		var open = box.AddComponent<Open>();
		open.capac = new GameObject("capac", box);
		open.buttonStyle = Style("cover");

		// The ball and vagon objects are left out of the scene, so they stay templates that Frame,
		// Find and the tag search never see. Only copies made by Instantiate, which adds them to
		// the scene, take part in the game.
		Engine.Add(camera, menu.gameObject, new GameObject("WaterMenu"), engine.gameObject, new GameObject("Mesh7"), box);
	}

	static Event Mouse(EventType type, Vector2 position) => new Event { type = type, mousePosition = position };

	static Vector2 Point(string[] words) => new Vector2(float.Parse(words[1]), float.Parse(words[2]));

	static void Main() {
		// Application.LoadLevel only records the level name. At the end of that frame, Engine
		// clears the scene and the coroutines and then calls this method to rebuild the scene.
		Engine.loadScene = Game;
		Game("Game");
		// The release command takes no coordinates, so it reuses the point of the last press.
		var held = new Vector2();
		string line;
		while ((line = Console.ReadLine()) != null){
			var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			// This query is lazy: balls above y 8.5 count as in the box, and they are checked when
			// hit or fall enumerates the query, before that command runs any frame.
			var inBox = GameObject.FindGameObjectsWithTag("ball").Where(b => b.transform.position.y > 8.5f);
			switch (words.FirstOrDefault()){
				case "click":
					// The mouse goes down and up within one frame, and GUI.Button returns true on
					// a MouseUp inside its rect, so one click presses a button.
					Engine.Frame(Mouse(EventType.MouseDown, Point(words)), Mouse(EventType.MouseUp, Point(words)));
					break;
				case "press":
					held = Point(words);
					// MouseDown sets Engine.mouseHeld, which stays set in later frames until a
					// MouseUp arrives, so a RepeatButton keeps firing through any wait commands.
					Engine.Frame(Mouse(EventType.MouseDown, held));
					break;
				case "release":
					Engine.Frame(Mouse(EventType.MouseUp, held));
					break;
				case "wait":
					// Seconds become frames at the fixed step of 1/30 s, so wait 1 runs about 30
					// frames.
					for (var i = 0; i < float.Parse(words[1]) / Time.deltaTime; i++){
						Engine.Frame();
					}
					break;
				case "hit":
					var target = GameObject.Find(words[1]);
					if (target == null){
						Console.WriteLine("no object " + words[1]);
					}
					else{
						// Only the first ball in the box gets the collision, and if no ball is in
						// the box the command does nothing.
						inBox.FirstOrDefault()?.SendMessage("OnCollisionEnter", new Collision { gameObject = target });
					}
					break;
				case "fall":
					foreach (var b in inBox.Take(int.Parse(words[1])).ToList()){
						b.transform.position = new Vector3(b.transform.position.x, -1, b.transform.position.z);
					}
					break;
				case "look":
					// One frame runs first, so GUI.drawn holds this frame's Repaint draws.
					Engine.Frame();
					Console.WriteLine("screen:");
					GUI.drawn.ForEach(Console.WriteLine);
					foreach (var g in GameObject.scene){
						var colors = g.GetComponent<Renderer>()?.materials.Select(m => " " + m.color);
						var muted = g.GetComponent<AudioSource>()?.mute == true ? " muted" : "";
						Console.WriteLine($"{g.name} {g.transform.position} {g.transform.rotation}{string.Concat(colors ?? new string[0])}{muted}");
					}
					break;
				// A blank line has no words and is ignored.
				case null:
					break;
				default:
					Console.WriteLine("unknown command: " + line);
					break;
			}
		}
	}
}

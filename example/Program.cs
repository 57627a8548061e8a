// Plays the engine's part for the scene: builds it in code, then drives frames with mouse and key input.
using System;
using System.IO;
using UnityEngine;

string folder = Directory.CreateTempSubdirectory ("laser").FullName + "/";
GameController gc = Scene.Build (folder);
Step ("drag 60 px right", () => Scene.Drag (60, 0));
Step ("P", () => Scene.Press (KeyCode.P));
Step ("M", () => Scene.Press (KeyCode.M));
Step ("drag 30 px left", () => Scene.Drag (-30, 0));
Step ("C", () => Scene.Press (KeyCode.C));
Console.WriteLine (File.ReadAllText (folder + "scene.json"));

void Step (string what, Action act) {
	Console.WriteLine ("-- " + what);
	act ();
	for (int i = 0; i < gc.Bullet.childCount; i++) {
		Transform t = gc.Bullet.GetChild (i);
		Console.WriteLine ($"{t.name} at {t.position} dir {t.forward} length {t.localScale.z:F4} shows {t.gameObject.activeSelf}");
	}
}

/// <summary>
/// The scene: a player and a monster before a wall, and the controller that turns them.
/// </summary>
public static class Scene {
	public static GameObject wall;

	public static GameController Build (string folder) {
		GameObject root = new GameObject ("GameController");
		root.SetActive (false);
		GameController gc = root.AddComponent<GameController> ();
		OutPointManager om = root.AddComponent<OutPointManager> ();
		om.jsonName = "scene";
		om.jsonPath = folder;

		gc.Bullet = new GameObject ("Bullet").transform;
		gc.Player = new GameObject ("Players").transform;
		gc.Moster = new GameObject ("Mosters").transform;

		// Prefabs are assets, outside the live scene.
		Transform assets = new GameObject ("Prefabs").transform;
		assets.gameObject.SetActive (false);
		gc.bulletG = Beam ("bulletG", assets);
		gc.bulletR = Beam ("bulletR", assets);
		gc.prefabP = Character ("Player", "player", -10, assets);
		gc.prefabM = Character ("Moster", "moster", 10, assets);

		GameObject p = Character ("player1", "player", 0, gc.Player);
		p.AddComponent<Player> ();
		GameObject m = Character ("moster1", "moster", 2, gc.Moster);
		m.AddComponent<Moster> ();
		wall = Box (new GameObject ("wall"), new Vector3 (0, 0, 10), new Vector3 (40, 4, 1));

		gc.player = new[] { p };
		gc.moster = new[] { m };
		gc.sceneEnity = new[] { p, m };
		root.SetActive (true);
		return gc;
	}

	static GameObject Beam (string name, Transform parent) {
		GameObject b = new GameObject (name);
		b.transform.SetParent (parent);
		b.transform.localScale = new Vector3 (0.1f, 0.1f, 1);
		return b;
	}

	public static GameObject Box (GameObject g, Vector3 pos, Vector3 scale) {
		g.transform.localPosition = pos;
		g.transform.localScale = scale;
		g.AddComponent<Collider> ();
		return g;
	}

	/// <summary>
	/// A blank 1 x 2 x 1 character with its muzzle one unit ahead, at GunPos / Gun / Barrel / bulletPos.
	/// </summary>
	static GameObject Character (string name, string tag, float x, Transform parent) {
		GameObject c = new GameObject (name) { tag = tag };
		c.transform.SetParent (parent);
		Box (c, new Vector3 (x, 0, 0), new Vector3 (1, 2, 1));
		Transform t = c.transform;
		foreach (string n in new[] { "GunPos", "Gun", "Barrel", "bulletPos" }) {
			Transform part = new GameObject (n).transform;
			part.SetParent (t);
			part.localPosition = new Vector3 (0, 0, n == "bulletPos" ? 1 : 0);
			t = part;
		}
		return c;
	}

	/// <summary>
	/// Rests the mouse, presses the left button, moves the mouse by dx, dy and releases it, a frame each.
	/// </summary>
	public static void Drag (float dx, float dy) {
		Engine.Frame ();
		Input.buttonDown = true;
		Engine.Frame ();
		Input.mousePosition += new Vector3 (dx, dy, 0);
		Engine.Frame ();
		Input.buttonUp = true;
		Engine.Frame ();
	}

	public static void Press (KeyCode key) {
		Input.key = key;
		Engine.Frame ();
	}
}

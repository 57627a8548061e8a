/*
 * Checks the scene's behaviour with xUnit on the same code-built scene the example uses. Each test
 * sets headings with Aim, feeds input through Scene.Drag and Scene.Press, then inspects
 * transforms, beam segments read by reflection, and the exported JSON. The scene is built once in
 * static fields, so rotations, clones and added walls carry over between tests, which is why every
 * test aims first.
 */
using System.IO;
using System.Reflection;
using System.Text.Json;
using UnityEngine;
using Xunit;

/// <summary>
/// The scene's jobs, on the example's scene: one serves every test, and each test aims everyone itself.
/// </summary>
public class SceneTests {
	static readonly string dir = Directory.CreateTempSubdirectory ().FullName + "/";
	static readonly GameController gc = Scene.Build (dir);
	static GameObject P => gc.player[0];
	static GameObject M => gc.moster[0];

	// The next beam segment that a character or a segment made, or null.
	static GameObject Next (Component c) => (GameObject)c.GetType ().GetField ("go", BindingFlags.NonPublic | BindingFlags.Instance).GetValue (c);
	static GameObject Next (GameObject segment) => Next (segment.GetComponent<Bullet> ());
	static bool Shows (GameObject segment) => segment && segment.activeSelf;
	/// <summary>
	/// Compares the invariant four-decimal text, so -0.05233 and -0.05234 both match -0.0523.
	/// </summary>
	static void Near (Vector3 want, Vector3 got) => Assert.Equal (want.ToString (), got.ToString ());

	static void Beam (GameObject segment, Vector3 at, Vector3 dir, float length) {
		Assert.True (segment.activeSelf);
		Near (at, segment.transform.position);
		Near (dir, segment.transform.forward);
		Assert.Equal (length, segment.transform.localScale.z, 3);
	}

	// Faces the player and monster angle degrees round, then turns everyone by a drag of dx.
	static void Aim (float angle, float dx) {
		P.transform.rotation = M.transform.rotation = Quaternion.AngleAxis (angle, Vector3.up);
		Scene.Drag (dx, 0);
	}

	[Fact]
	public void StartGathersListedCharactersAndSkipsOthers () {
		GameObject second = new GameObject ("second");
		second.SetActive (false);
		GameController other = second.AddComponent<GameController> ();
		other.player = new[] { P, Scene.wall };
		other.moster = new[] { M };
		gc.gameObject.SetActive (false);
		second.SetActive (true);
		// With the first controller inactive and a second one woken, GetInstance is still expected
		// to return the first; the drag then runs only the second, which is expected to turn the
		// player and monster it lists.
		Assert.Same (gc, GameController.GetInstance ());

		Aim (0, 30);
		second.SetActive (false);
		gc.gameObject.SetActive (true);
		// -0.0523 and 0.9986 are the sine and cosine of 3 degrees, so a 30 px drag turns toward -x
		// by 3 degrees, 10 px a degree.
		Near (new Vector3 (-0.0523f, 0, 0.9986f), P.transform.forward);
		Near (new Vector3 (-0.0523f, 0, 0.9986f), M.transform.forward);
	}

	[Fact]
	public void OnlySidewaysDragsWithTheButtonHeldTurn () {
		Aim (0, 0);
		Scene.Drag (10, 30);
		Scene.Drag (1, 0);
		Input.mousePosition += new Vector3 (50, 0, 0);
		// A turn of even 0.1 degrees would print x as -0.0017, so the expected forward means none
		// of these three inputs turns the player.
		Engine.Frame ();
		Near (Vector3.forward, P.transform.forward);

		Scene.Drag (50, 20);
		Near (Quaternion.AngleAxis (-5, Vector3.up) * Vector3.forward, M.transform.forward);
	}

	[Fact]
	public void LasersStartAtTheMuzzleAndStopAtCharacters () {
		// At -6 degrees the monster's bounce comes back onto the player.
		Aim (0, 60);
		// The muzzle sits one unit ahead, so at -6 degrees the beam starts at dir and runs (9.5 -
		// 0.9945) / 0.9945 ≈ 8.5523 to the wall's face at z 9.5.
		Vector3 dir = new Vector3 (-0.1045f, 0, 0.9945f), back = new Vector3 (-0.1045f, 0, -0.9945f);
		GameObject p1 = Next (P.GetComponent<Player> ()), m1 = Next (M.GetComponent<Moster> ());
		Beam (p1, dir, dir, 8.5523f);
		Beam (Next (p1), new Vector3 (-0.9985f, 0, 9.5f), back, 100);
		Beam (m1, dir + new Vector3 (2, 0, 0), dir, 8.5523f);
		// The return leg ends at z ≈ 9.5 - 9.0496 × 0.9945 = 0.5, the player's front face, at x ≈
		// 0.056, inside its half-width.
		Beam (Next (m1), new Vector3 (1.0015f, 0, 9.5f), back, 9.0496f);
	}

	[Fact]
	public void PlayersBounceOnceAndMonstersTwice () {
		GameObject wall = Scene.Box (new GameObject ("back wall"), new Vector3 (0, 0, -10), new Vector3 (40, 4, 1));
		Aim (0, -30);
		GameObject p2 = Next (Next (P.GetComponent<Player> ())), m2 = Next (Next (M.GetComponent<Moster> ()));
		// 19 / 0.9986 ≈ 19.0261, the run between the faces at z 9.5 and -9.5 at 3 degrees.
		Assert.Equal (19.0261f, p2.transform.localScale.z, 3);
		Assert.False (Shows (Next (p2)));
		Beam (Next (m2), new Vector3 (3.4936f, 0, -9.5f), new Vector3 (0.0523f, 0, 0.9986f), 19.0261f);
		Assert.False (Shows (Next (Next (m2))));

		// A bounce onto a character hides what follows; with no hit a beam is 100 long and shows no bounce.
		Aim (0, 60);
		Assert.False (Next (m2).activeSelf);
		Aim (0, -30);
		wall.SetActive (false);
		// With the back wall hidden, nothing lies behind the characters, so at 180 degrees the
		// beam meets nothing.
		Aim (180, 30);
		Assert.Equal (100, Next (P.GetComponent<Player> ()).transform.localScale.z);
		Assert.False (Next (Next (P.GetComponent<Player> ())).activeSelf);
		Assert.False (Next (m2).activeSelf);
	}

	[Fact]
	public void ClonesJoinTheirFolderAndTurn () {
		Scene.Press (KeyCode.P);
		Scene.Press (KeyCode.M);
		Transform p = gc.Player.GetChild (gc.Player.childCount - 1), m = gc.Moster.GetChild (gc.Moster.childCount - 1);
		Assert.Equal ("Player", p.name);
		Assert.Equal ("Moster", m.name);
		Vector3 before = m.forward;

		Scene.Drag (20, 0);
		Near (Quaternion.AngleAxis (-2, Vector3.up) * before, m.forward);
		Near (m.forward, p.forward);
	}

	// Exports the scene with C and reads the one object that the file must hold.
	static JsonElement Export () {
		Scene.Press (KeyCode.C);
		return JsonDocument.Parse (File.ReadAllText (dir + "scene.json")).RootElement.GetProperty ("sceneCom");
	}

	[Fact]
	public void ExportMirrorsXAndHoldsOneScene () {
		Aim (0, 30);
		JsonElement m = Export ()[1];
		Quaternion q = M.transform.rotation;
		Assert.Equal ("moster1", m.GetProperty ("name").GetString ());
		// The monster at x 2 is expected as -2 and its rotation as (-x, y, z, -w), so the export
		// mirrors x.
		Assert.Equal ("[-2,0,0]", m.GetProperty ("pos").GetRawText ());
		Assert.Equal ("[1,2,1]", m.GetProperty ("scale").GetRawText ());
		Assert.Equal (new[] { -q.x, q.y, q.z, -q.w }, m.GetProperty ("rotation").Deserialize<float[]> ());

		Aim (0, 60);
		float[] r = Export ()[0].GetProperty ("rotation").Deserialize<float[]> ();
		Assert.Equal (-P.transform.rotation.w, r[3]);
	}

	[Fact]
	public void GetAngIsTheAngleFromTheXAxis () {
		Assert.Equal (45, gc.GetAng (new Vector3 (1, 0, 1)), 3);
	}
}

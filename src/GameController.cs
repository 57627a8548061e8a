/*
 * Drives the scene from input: P and M spawn player and monster copies, C triggers the JSON
 * export, and a horizontal mouse drag turns every tracked player and monster together. Each turned
 * role recasts its beam, so a drag redraws all beams. Roles read the static instance for beam
 * prefabs and the bullet parent, and the exporter reads it for the scene objects; GetInstance
 * returns null until Awake has run.
 */
using UnityEngine;

public class GameController : MonoBehaviour {

	[Tooltip ("玩家预设")]
	public GameObject prefabP;
	[Tooltip ("怪物预设")]
	public GameObject prefabM;


	/// <summary>
	/// Objects the exporter writes out, in this array order.
	/// </summary>
	public GameObject[] sceneEnity;
	public GameObject[] player;
	public GameObject[] moster;
	/// <summary>
	/// Roles a drag turns: inspector entries carrying the component, plus each role spawned by
	/// CloneRole.
	/// </summary>
	System.Collections.Generic.List<Player> playerS;
	System.Collections.Generic.List<Moster> mosterS;

	public Transform Bullet;
	public Transform Moster;
	public Transform Player;

	public GameObject bulletG;
	public GameObject bulletR;

	static GameController instance;

	Vector3 nowPos;
	Vector3 oldPos;

	bool isClick = false;
	float length = 1;
	void Awake () {
		// The first controller to wake keeps the static slot; later ones still build their own
		// lists.
		if (instance == null) {
			instance = this;
		}

		playerS = new System.Collections.Generic.List<Player> ();
		mosterS = new System.Collections.Generic.List<Moster> ();

		for (int i = 0; i < player.Length; i++) {
			Player p = player[i].GetComponent<Player> ();
			if (p) {
				playerS.Add (p);
			}
		}

		for (int i = 0; i < moster.Length; i++) {
			Moster m = moster[i].GetComponent<Moster> ();
			if (m) {
				mosterS.Add (m);
			}
		}
	}

	public static GameController GetInstance () {
		return instance;
	}
	
	// Update is called once per frame
	void Update () {
		CloneRole ();
		WriteFile ();

		if (Input.GetMouseButtonDown (0)) {
			isClick = true;
		}
		else if (Input.GetMouseButtonUp (0)) {
			isClick = false;
		}

		nowPos = Input.mousePosition;

		if (isClick) {
			Vector3 dir = nowPos - oldPos;

			// Turns only on a mostly horizontal move over one pixel in a frame; a move of 30
			// pixels right gives -30/10, a turn of -3 degrees.
			if (Mathf.Abs (dir.x) > Mathf.Abs (dir.y) && Mathf.Abs (dir.x) > length) {
				Rotation (-dir.x / 10);
				print (111);
			}
		}

		// Stored after the check so the next frame measures only that frame's movement.
		oldPos = Input.mousePosition;
	}

	/// <summary>
	/// 旋转自己
	/// </summary>
	/// 
	void Rotation (float offset) {
		for (int i = 0; i < playerS.Count; i++) {
			playerS[i].RotationSelf (offset);
		}

		for (int i = 0; i < mosterS.Count; i++) {
			mosterS[i].RotationSelf (offset);
		}
	}

	void CloneRole () {
		if (Input.GetKeyDown (KeyCode.P)) {
			GameObject p = Instantiate (prefabP);
			p.transform.SetParent (Player);
			// Drops the clone suffix Instantiate adds, keeping the prefab's name.
			p.name = prefabP.name;
			Player s = p.AddComponent<Player> ();
			playerS.Add (s);
		}

		if (Input.GetKeyDown (KeyCode.M)) {
			GameObject m = Instantiate (prefabM);
			m.transform.SetParent (Moster);
			m.name = prefabM.name;
			Moster s = m.AddComponent<Moster> ();
			mosterS.Add (s);
		}
	}

	void WriteFile () {
		if (Input.GetKeyDown (KeyCode.C)) {
			OutPointManager.GetInstance ().StartWriteFile ();
		}
	}

	/// <summary>
	/// 获取角度
	/// </summary>
	/// <returns>The angle.</returns>
	/// <param name="dir">Dir.</param>
	public float GetAng (Vector3 dir) {
		// Angle in degrees between dir flattened onto the XZ plane and the X axis, kept within 0
		// to 90 by the absolute value; (1,0,1) gives acos(1/√2) = 45.
		float x = Mathf.Abs (dir.x);
		float magnitude = Mathf.Sqrt (Mathf.Pow (dir.x, 2) + Mathf.Pow (dir.z, 2));

		return Mathf.Rad2Deg * Mathf.Acos (x / magnitude);
		
	}
}

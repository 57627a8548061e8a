/*
 * Player role, built like the monster: on each turn it recasts from its muzzle, reuses one green
 * beam, and on a hit not tagged player or moster hands the reflected direction to its Bullet with
 * 1 instead of 2.
 */
using UnityEngine;

public class Player : MonoBehaviour {

	GameObject _bulletPos;

	GameObject go;
	Bullet gs;

	Ray _ray;

	RaycastHit _hit;

	void Awake () {
		_bulletPos = transform.Find ("GunPos").GetChild (0).GetChild (0).Find ("bulletPos").gameObject;
	}

	// Use this for initialization
	void Start () {
		_ray = new Ray ();
	}
	
	// Update is called once per frame
	void Update () {
	}

	void CreateRay () {
		_ray.origin = _bulletPos.transform.position;
		_ray.direction = transform.forward;

		if (!go) {
			go = Instantiate (GameController.GetInstance().bulletG);
			go.name = GameController.GetInstance().bulletG.name;
			go.transform.SetParent (GameController.GetInstance().Bullet);

			gs = go.AddComponent <Bullet> ();
		}

		go.transform.position = _bulletPos.transform.position;
		go.transform.rotation = transform.rotation;

		if (Physics.Raycast (_ray, out _hit)) {
			Vector3 hit = _hit.point;

			float distance = Vector3.Distance (_bulletPos.transform.position, hit);

			Vector3 _scale = go.transform.localScale;

			// Only the z scale changes, so beam length follows hit distance: a hit 5 units away
			// sets z to 5.
			go.transform.localScale = new Vector3 (_scale.x, _scale.y, distance);

			string str = _hit.collider.tag;

			if (str == "player" || str == "moster") {
				gs.SetNextNotActive ();
			} else {
				Vector3 n = _hit.normal;

				// Equals transform.forward; Reflect mirrors it across the surface normal, and
				// FromToRotation turns the result into a rotation away from Vector3.forward.
				Vector3 sourceDirection = transform.TransformDirection (Vector3.forward);

				Vector3 destDirection = Vector3.Reflect (sourceDirection , n);

				Quaternion rotation = Quaternion.FromToRotation (Vector3.forward , destDirection);
				gs.CreateRay (hit, rotation, 1);
			}
		}
		else {
			Vector3 _scale = go.transform.localScale;

			// A miss gives a fixed length of 100.
			go.transform.localScale = new Vector3 (_scale.x, _scale.y, 100);

			gs.SetNextNotActive ();
		}
	}

	public void RotationSelf (float rota) {
		transform.Rotate (Vector3.up, rota);
		CreateRay ();
	}
}

/*
 * Monster role that, each time it is turned, casts a ray from its muzzle along its facing and
 * stretches one reused red beam from the muzzle to the hit point. A hit on anything not tagged
 * player or moster reflects the direction off the surface and passes the hit point and new
 * rotation to the beam's Bullet with 2; other hits and misses call SetNextNotActive instead.
 */
using UnityEngine;

public class Moster : MonoBehaviour {

	GameObject _bulletPos;

	GameObject go;
	Bullet gs;

	Ray _ray;

	RaycastHit _hit;
	void Awake () {
		// Needs the child path GunPos, its first child, that child's first child, then bulletPos;
		// a missing step throws.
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

		// The beam is created on the first turn and reused afterwards.
		if (!go) {
			go = Instantiate (GameController.GetInstance().bulletR);
			go.name = GameController.GetInstance().bulletR.name;
			go.transform.SetParent (GameController.GetInstance().Bullet);

			gs = go.AddComponent <Bullet> ();
		}

		go.transform.position = _bulletPos.transform.position;
		go.transform.rotation = transform.rotation;

		if (Physics.Raycast (_ray, out _hit)) {
			Vector3 hit = _hit.point;

			float distance = Vector3.Distance (_bulletPos.transform.position, hit);

			Vector3 _scale = go.transform.localScale;

			go.transform.localScale = new Vector3 (_scale.x, _scale.y, distance);

			string str = _hit.collider.tag;

			if (str == "player" || str == "moster") {
				gs.SetNextNotActive ();
			} else {
				Vector3 n = _hit.normal;

				Vector3 sourceDirection = transform.TransformDirection (Vector3.forward);

				Vector3 destDirection = Vector3.Reflect (sourceDirection , n);

				Quaternion rotation = Quaternion.FromToRotation (Vector3.forward , destDirection);
				gs.CreateRay (hit, rotation, 2);
			}
		}
		else {
			Vector3 _scale = go.transform.localScale;

			go.transform.localScale = new Vector3 (_scale.x, _scale.y, 100);

			gs.SetNextNotActive ();
		}
	}

	public void RotationSelf (float rota) {
		transform.Rotate (Vector3.up , rota);
		CreateRay ();
	}
}

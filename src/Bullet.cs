using UnityEngine;

/// <summary>
/// One segment of a laser: after a bounce it shows the next segment, a copy of itself, and hands the
/// rest of the bounce chain to it.
/// </summary>
public class Bullet : MonoBehaviour {

	GameObject go;
	Bullet gs;

	Ray _ray;

	RaycastHit _hit;

	/// <summary>
	/// Shows the next segment at pos, facing rotation; depth is how many segments may still follow a bounce.
	/// </summary>
	public void CreateRay (Vector3 pos, Quaternion rotation, int depth) {
		// The next segment is created lazily and reused.
		if (!go) {
			go = Instantiate (gameObject);
			go.name = name;
			go.transform.SetParent (GameController.GetInstance ().Bullet);

			gs = go.GetComponent<Bullet> ();
		}

		go.SetActive (true);
		go.transform.position = pos;
		go.transform.rotation = rotation;

		_ray.origin = pos;
		_ray.direction = go.transform.forward;

		Vector3 _scale = go.transform.localScale;

		if (Physics.Raycast (_ray, out _hit)) {
			go.transform.localScale = new Vector3 (_scale.x, _scale.y, Vector3.Distance (pos, _hit.point));

			string str = _hit.collider.tag;

			// Tagged characters stop the beam, and so does the end of the chain; other surfaces reflect it.
			if (str != "player" && str != "moster" && depth > 1) {
				Vector3 destDirection = Vector3.Reflect (_ray.direction, _hit.normal);

				gs.CreateRay (_hit.point, Quaternion.FromToRotation (Vector3.forward, destDirection), depth - 1);
				return;
			}
		}
		else {
			go.transform.localScale = new Vector3 (_scale.x, _scale.y, 100);
		}
		gs.SetNextNotActive ();
	}

	/// <summary>
	/// Hides every segment after this one.
	/// </summary>
	public void SetNextNotActive () {
		if (go) {
			go.SetActive (false);
			gs.SetNextNotActive ();
		}
	}
}

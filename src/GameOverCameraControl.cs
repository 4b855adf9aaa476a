/*
 * Keeps the camera aimed at the target and widens its field of view as the distance grows.
 */
using UnityEngine;

public class GameOverCameraControl : MonoBehaviour {

	public GameObject target;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		this.transform.LookAt (target.transform);
		// The field of view is the straight-line distance plus 30 degrees; e.g. a target 10 units
		// away gives 40. The value is not capped.
		this.gameObject.camera.fieldOfView = Mathf.Sqrt (
			(this.transform.position.x - target.transform.position.x) * (this.transform.position.x - target.transform.position.x) +
			(this.transform.position.y - target.transform.position.y) * (this.transform.position.y - target.transform.position.y) +
			(this.transform.position.z - target.transform.position.z) * (this.transform.position.z - target.transform.position.z)
			) + 30;
	}
}

using UnityEngine;

public class CameraScript : MonoBehaviour {

	public float minPosY;
	public Transform lookAtPoint;
	public Transform player;
	Vector3 lookAtOrigin;
	Vector3 originPos, camDir;
	// Use this for initialization
	void Start () {
		// The offset is taken once. After that the camera keeps it and never rotates.
		camDir = player.position - transform.position;
	}
	// Update is called once per frame
	void Update () {
		transform.position = player.position - camDir;
	}
}

/*
 * Orbits the camera around lookAt at a fixed distance, turning with mouse and stick input each
 * frame and clamping pitch between yAngleMin and yAngleMax.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour {
	public Transform lookAt;

	public Transform camTransform;

	[Space(5)]
	public float yAngleMin = 0;
	float currentX, currentY = 45;
	public float distance = 10;
    [Space(5)]
    public float sensitivityX = 4, sensitivityY = 1, yAngleMax = 50;


	// Use this for initialization
	void Start () {
		camTransform = transform;
        Cursor.lockState = CursorLockMode.Confined;
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
	}
	
	// Update is called once per frame
	void Update () {
		// Stick axes count three times as much as mouse axes.
		currentX += (Input.GetAxis("Mouse X") + Input.GetAxis("Stick X") * 3);
        currentY += (Input.GetAxis("Mouse Y") + Input.GetAxis("Stick Y") * 3);
		currentY = Mathf.Clamp(currentY, yAngleMin, yAngleMax);

		var dir = new Vector3(0, 0, -distance);
		var rot = Quaternion.Euler(currentY, currentX, 0);
		// Rotating (0, 0, -distance) by the orbit angles places the camera behind lookAt at that
		// angle.
		camTransform.position = lookAt.position + rot * dir;
		camTransform.LookAt(lookAt.position);
	}

	void LateUpdate(){

	}
}

using UnityEngine;

public class GroundScroller : MonoBehaviour {

	public float speed;

	// Update is called once per frame
	void Update () {
		// Subtracting (0,0,200) targets 200 units further along -z.
		transform.position = Vector3.MoveTowards(transform.position, transform.position - new Vector3(0, 0, 200), speed * Time.deltaTime);
		if (transform.position.z <= -200)
		{
			transform.position = Vector3.zero;
		}
	}
}

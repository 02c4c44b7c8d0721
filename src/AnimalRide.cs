/*
 * Bobs the ride between its start position and a point stepHeight above it, rising slowly and
 * dropping fast; each landing calls Stomp, which plays a stomp sound, shakes the camera and asks
 * the insect spawner for a wave of insects.
 */
using UnityEngine;

public class AnimalRide : MonoBehaviour {

	public BoxCollider walkArea;
	public AudioClip[] stompSounds;
	public float stepHeight = 2f;
	private float stepSpeed = 3f;
	private Vector3 walkUp, walkDown, targetPos;

	private CameraShake shake;
	private InsectSpawner insectSpawner;
	private Rigidbody rb;

	private AudioSource audioSrc;

	void Start () {
		shake = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraShake>();
		insectSpawner = GameObject.FindGameObjectWithTag("InsectSpawner").GetComponent<InsectSpawner>();
		rb = GetComponent<Rigidbody>();
		audioSrc = GetComponentInChildren<AudioSource>();

		walkDown = transform.position;
		walkUp = walkDown + new Vector3(0f, stepHeight);
		targetPos = walkUp;
	}

	void Update () {
		rb.MovePosition(Vector3.MoveTowards(transform.position, targetPos, stepSpeed * Time.deltaTime));
		if(transform.position == walkUp)
		{
			// Walk down
			targetPos = walkDown;
			stepSpeed = 8f;
		}
		else if(transform.position == walkDown)
		{
			// Walk up
			Stomp();
			targetPos = walkUp;
			// Rising at 1 unit per second and falling at 8 gives, with the default stepHeight of
			// 2, a two-second lift and a quarter-second drop.
			stepSpeed = 1f;
		}
	}

	void Stomp()
	{
		GameController.PlaySoundFromArray(stompSounds, audioSrc, 0.5f);
		shake.Shake(0.05f, 0.002f);
		insectSpawner.SpawnInsects();
	}
}

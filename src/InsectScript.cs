/*
 * An insect drifts from its spawn point toward goToPos, then hovers while its child Bee wanders to
 * random points within beeMaxTravelDist. Touching the player or a bird eats it, plays a crunch and
 * destroys it.
 */
using UnityEngine;

public class InsectScript : MonoBehaviour {

	public float beeMaxTravelDist;
	public Transform bee;
	public AudioClip[] crunchSounds;
	public Vector3 goToPos;
	Vector3 travelPoint;

	// Use this for initialization
	void Start () {
		bee = transform.Find("Bee");
		// World-space spawn position, so the bee's first hover move heads back toward where the
		// insect spawned.
		travelPoint = transform.position;
	}
	
	// Update is called once per frame
	void Update () {
		if(transform.position == goToPos)
		{
			bee.position = Vector3.MoveTowards(bee.position, travelPoint, Time.deltaTime);
			if (bee.position == travelPoint)
			{
				Vector3 pos = transform.position;
				travelPoint = new Vector3(UnityEngine.Random.Range(pos.x - beeMaxTravelDist, pos.x + beeMaxTravelDist),
											UnityEngine.Random.Range(pos.y - beeMaxTravelDist, pos.y + beeMaxTravelDist),
											UnityEngine.Random.Range(pos.z - beeMaxTravelDist, pos.z + beeMaxTravelDist));
			}
		}
		else
		{
			// Lerp with t = deltaTime closes about 2% of the remaining gap per frame at 50 fps,
			// slowing near goToPos.
			transform.position = Vector3.Lerp(transform.position, goToPos, Time.deltaTime);
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if(other.transform == null)
		{
			return;
		}
		Transform otherParent = other.transform.root;
		if (otherParent.CompareTag("Player"))
		{
			GameController.insectsEaten++;
			// PlayerScript is read from the root, where the tag was checked.
			PlayerScript player = otherParent.GetComponent<PlayerScript>();
			player.EatAnimation();
			// Eating by the player adds 12 stamina and one insect; eating by a bird adds neither.
			player.AdjustStamina(12);
			GameController.PlaySoundAtPositionFromArray(crunchSounds, transform.position, 0.5f);
			Destroy(gameObject);
		}
		else if (otherParent.CompareTag("Bird"))
		{
			BirdAI bird = otherParent.GetComponent<BirdAI>();
			bird.EatAnimation();
			GameController.PlaySoundAtPositionFromArray(crunchSounds, transform.position, 0.5f);
			Destroy(gameObject);
		}
	}
}

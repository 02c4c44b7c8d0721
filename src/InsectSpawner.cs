/*
 * Spawns a random number of insects on each ride stomp, placing each at a random point in
 * spawnArea and sending it toward a random point in goToArea.
 */
using UnityEngine;

public class InsectSpawner : MonoBehaviour {
	public int maxSpawns, minSpawns, maxTotalBees;
	public GameObject insectPrefab;
	public BoxCollider goToArea, spawnArea;
	// Use this for initialization
	void Start () {
	}

	public void SpawnInsects()
	{
		// Random.Range is evaluated on every loop test and excludes maxSpawns; spawning stops once
		// allInsects reaches maxTotalBees.
		for(int i = 0; i < Random.Range(minSpawns, maxSpawns); i++)
		{
			if (GameController.allInsects.Count >= maxTotalBees)
			{
				return;
			}
			GameObject curBee = Instantiate(insectPrefab, Vector3.zero, Quaternion.identity);
			InsectScript curBeeScript = curBee.GetComponent<InsectScript>();
			curBee.transform.position = GetSpotInBounds(spawnArea);
			curBeeScript.goToPos = GetSpotInBounds(goToArea);
		}
	}

	Vector3 GetSpotInBounds(BoxCollider col)
	{
		return new Vector3(UnityEngine.Random.Range(col.bounds.min.x, col.bounds.max.x),
							UnityEngine.Random.Range(col.bounds.min.y, col.bounds.max.y),
							UnityEngine.Random.Range(col.bounds.min.z, col.bounds.max.z));
	}
}

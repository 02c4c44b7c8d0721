/*
 * Holds game-wide static state (insects eaten, bird count and cap, the per-frame insect list) and
 * updates the HUD each frame, offering demon mode once enough insects are eaten. A coroutine
 * spawns AI birds at random positions away from the origin, pausing while curBirds is at maxBirds.
 * Static helpers play a clip at a randomized pitch, either on a given source or on a temporary
 * positioned object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.PostProcessing;

public class GameController : MonoBehaviour {
	/// <summary>
	/// Start resets insectsEaten and curBirds because statics keep their values when a scene
	/// reloads.
	/// </summary>
	public static int insectsEaten = 14;
	public static int maxBirds = 20;
	public static int curBirds = 0;

	public float minBirdSpawnTime, curBirdSpawnTime, spawnTimeIncrement;
	public GameObject aiBirbPrefab;
	public Text insectCounter;
	public GameObject demonPrompt;
	int demonInsectRequirement = 10;
	public Slider staminaBar;

	PostProcessingBehaviour postFX;

	[HideInInspector]
	public static List<InsectScript> allInsects = new List<InsectScript>();

	PlayerScript player;

	// Use this for initialization
	void Start () {
		insectsEaten = 0;
		curBirds = 0;
		postFX = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<PostProcessingBehaviour>();
		player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerScript>();
		staminaBar.maxValue = player.maxStamina;
		StartCoroutine(BirbSpawner());
	}
	
	// Update is called once per frame
	void Update () {
		// Rebuilt every frame; insects destroyed later in the frame stay listed until the next
		// rebuild.
		allInsects.Clear();
		allInsects.AddRange(FindObjectsOfType<InsectScript>());
		insectCounter.text = insectsEaten + "";
		demonPrompt.SetActive((insectsEaten >= demonInsectRequirement) && !player.demonMode);
		staminaBar.value = player.curStamina;
		if(Input.GetButtonDown("Demon") && demonPrompt.activeInHierarchy)
		{
			// Each activation raises the next threshold by 30: from 10 to 40 to 70.
			demonInsectRequirement += 30;
			player.DemonMode(true);
		}
		if(Input.GetKeyDown(KeyCode.R))
		{
			Application.LoadLevel(0);
		}
		if(Input.GetKeyDown(KeyCode.P))
		{
			postFX.enabled = !postFX.enabled;
		}
	}

	IEnumerator BirbSpawner()
	{
		yield return new WaitForSeconds(curBirdSpawnTime);
		// Spawning resumes once curBirds is below maxBirds, so the count never passes maxBirds.
		while(curBirds >= maxBirds) // Birb cap
		{
			yield return null;
		}
		// The wait is used first and then shrinks by spawnTimeIncrement per bird, never below
		// minBirdSpawnTime: with 5, -2 and a minimum of 2, the sequence is 3, 2, 2.
		curBirdSpawnTime = (curBirdSpawnTime - spawnTimeIncrement < minBirdSpawnTime) ? minBirdSpawnTime : curBirdSpawnTime - spawnTimeIncrement;
		// Integer Random.Range excludes 130, so each coordinate is 70 to 129 from the origin with
		// a random sign.
		float rndX = UnityEngine.Random.Range(70, 130) * RandomPlusMinus();
		float rndZ = UnityEngine.Random.Range(70, 130) * RandomPlusMinus();
		Vector3 spawnPos = new Vector3(rndX, 0, rndZ);
		Instantiate(aiBirbPrefab, spawnPos, Quaternion.identity);
		curBirds++;
		// Each spawn starts a fresh coroutine, so one spawner chain runs at a time.
		StartCoroutine(BirbSpawner());
	}

	public static int RandomPlusMinus()
	{
		return UnityEngine.Random.value >= 0.5 ? -1 : 1;
	}

	public static void PlaySoundFromArray(AudioClip[] audioClips, AudioSource audioSrc, float pitchRange = 0.5f)
	{
		PlaySound(audioClips[UnityEngine.Random.Range(0, audioClips.Length)], audioSrc, pitchRange);
	}

	public static void PlaySoundAtPositionFromArray(AudioClip[] audioClips, Vector3 position, float pitchRange = 0.5f)
	{
		PlaySoundAtPosition(audioClips[UnityEngine.Random.Range(0, audioClips.Length)], position, pitchRange);
	}

	public static void PlaySound(AudioClip audioClip, AudioSource audioSrc, float pitchRange = 0.5f)
	{
		float storedPitch = audioSrc.pitch;
		// With the default range 0.5 and a pitch of 1, the clip plays at a pitch between 0.75 and
		// 1.25.
		audioSrc.pitch = UnityEngine.Random.Range(storedPitch - pitchRange / 2, storedPitch + pitchRange / 2);
		audioSrc.PlayOneShot(audioClip);
		audioSrc.pitch = storedPitch;
	}

	public static void PlaySoundAtPosition(AudioClip audioClip, Vector3 position, float pitchRange = 0.5f)
	{
		GameObject g = new GameObject();
		AudioSource audioSrc = g.AddComponent<AudioSource>();
		g.transform.position = position;
		audioSrc.loop = false;
		audioSrc.spatialBlend = 1.0f;
		GameController.PlaySound(audioClip, audioSrc, pitchRange);
		// The temporary object lives one second past the clip's length.
		UnityEngine.Object.Destroy(g, audioClip.length + 1);
	}
}

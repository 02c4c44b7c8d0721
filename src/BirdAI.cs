/*
 * Drives an AI bird through BirdState: it rides a random spot on the animal ride, leaves to chase
 * the nearest insect in range, and flies back once that insect is gone. A collision with the
 * player sends it into Pushed, then RegainComposure damps its velocity and tilt before it returns
 * or, after three pushes, flies away and is destroyed far off. Update reruns SetupState when
 * curState differs from the previous frame's, so entry work for a state runs on the frame after
 * the switch. In demon mode the player eats the bird, gaining stamina and five insects.
 */
using UnityEngine;
using System.Collections.Generic;

public class BirdAI : MonoBehaviour {

	[Header("Misc")]
	public List<GameObject> birds = new List<GameObject>();

	public enum BirdState
	{
		GoBack,
		BackRiding,
		InsectCatching,
		Pushed,
		RegainComposure,
		FlyAway
	}

	public BirdState curState;
	/// <summary>
	/// Holds curState as of the end of the previous Update; comparing the two detects a state
	/// change.
	/// </summary>
	BirdState oldState;

	[Header("Movement")]
	public float moveSpeed;
	public float fallSpeed;
	public float flapSpeed, flapForce;
	[Tooltip("Higher value = lower angle")]
	public float declineAngle;
	/// <summary>
	/// Random spot inside the ride's walkArea; its height is rewritten every Update to follow the
	/// ride's bob.
	/// </summary>
	Vector3 backSpot;

	[Header("Pushed")]
	public float regainSpeed;
	public float regainRotCutoff = 30;
	public float regainVelCutoff = 1;
	Vector3 regainVel, regainRot;

	[Header("Ground")]
	public LayerMask groundMask;
	public float groundDist;

	[Header("Audio")]
	public AudioClip[] crunchSounds;
	public AudioClip[] flapSounds;
	public AudioClip tweetSound;

	public AnimalRide animalRide;
	public GameObject bloodFx;

	public float insectInterestDist;
	InsectScript targetInsect;

	/// <summary>
	/// Counts player collisions; at three or more, RegainComposure sends the bird away instead of
	/// back.
	/// </summary>
	int pushCount;

	/// <summary>
	/// Countdown shared by several states: flap cooldown in FlyTo, the Pushed delay and the flap
	/// rhythm in RegainComposure; SetupState reloads it on entry.
	/// </summary>
	float stopTimer;
	/// <summary>
	/// Height FlyTo steers toward; it sinks by fallSpeed per second and rises by flapForce per
	/// flap.
	/// </summary>
	float targetHeight;

	bool isGrounded;

	Animator anim, beakAnim;
	Rigidbody rb;
	AudioSource audioSrc;

	Transform birdGraphics;
	Vector3 birdResetRot;

	float flyTime;

	bool dead;
	/// <summary>
	/// Set once flying away has taken the bird off curBirds, so eating it later does not subtract
	/// again.
	/// </summary>
	bool flownAway;

	// Use this for initialization
	void Start () {
		// Picks one random graphic from birds as a child; with an empty list, Random.Range(0, 0)
		// returns 0 and the index throws.
		birdGraphics = Instantiate(birds[Random.Range(0, birds.Count)], transform).transform;
		birdGraphics.localPosition = Vector3.zero;
		anim = GetComponentInChildren<Animator>();
		rb = GetComponent<Rigidbody>();
		audioSrc = GetComponent<AudioSource>();
		beakAnim = anim.transform.Find("Body").Find("beak").GetComponent<Animator>();
		animalRide = GameObject.FindGameObjectWithTag("AnimalRide").GetComponent<AnimalRide>();
		// Birds pass through the ride's collider; riding birds stay on it because their position
		// is pinned to backSpot.
		Physics.IgnoreLayerCollision(gameObject.layer, animalRide.gameObject.layer);
		birdResetRot = birdGraphics.eulerAngles;

		targetHeight = transform.position.y;

		// oldState starts at GoBack, so for that initial state Update would see no change and
		// never call SetupState itself.
		SetupState();
	}

	void SetupState()
	{
		birdGraphics.eulerAngles = new Vector3(0, birdGraphics.eulerAngles.y, 0); // Reset to upright position
		switch(curState)
		{
			case BirdState.GoBack:
				stopTimer = 0.5f;
				backSpot = GetBackSpot();
				break;
			case BirdState.BackRiding:
				ResetRigidBody();
				break;
			case BirdState.InsectCatching:
				stopTimer = 0.5f;
				break;
			case BirdState.Pushed:
				stopTimer = 0.1f;
				break;
			case BirdState.RegainComposure:
				stopTimer = 0.25f;
				regainVel = rb.velocity;
				regainRot = transform.eulerAngles;
				rb.freezeRotation = true;
				break;
			case BirdState.FlyAway:
				
				break;
			default:
				break;
		}
	}

	// Update is called once per frame
	void Update () {
		// Keeps the riding height at groundDist plus half a unit above the ride's current
		// position.
		backSpot.y = animalRide.transform.position.y + groundDist + 0.5f;
		isGrounded = Physics.Raycast(transform.position, -Vector3.up, groundDist, groundMask);
		anim.SetBool("IsGrounded", isGrounded);
		if(isGrounded)
		{
			flyTime = 0;
		}
		else
		{
			flyTime += Time.deltaTime;
		}
		anim.SetFloat("FlyTime", flyTime);

		if (curState != oldState)
		{
			SetupState();
		}
		oldState = curState;

		switch (curState)
		{
			case BirdState.GoBack:
				CheckForInsects();
				FlyTo(backSpot);
				// Within half a unit the bird snaps onto the spot and switches to riding.
				if (Vector3.Distance(transform.position, backSpot) <= 0.5f)
				{
					transform.position = backSpot;
					curState = BirdState.BackRiding;
				}
				break;

			case BirdState.BackRiding:
				transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0); // Reset to upright position
				transform.position = backSpot;
				CheckForInsects();
				break;

			case BirdState.InsectCatching:
				if(targetInsect != null)
				{
					FlyTo(targetInsect.transform.position);
				}
				else
				{
					curState = BirdState.GoBack;
				}
				break;

			case BirdState.Pushed:
				stopTimer -= Time.deltaTime;
				if(stopTimer <= 0)
				{
					curState = BirdState.RegainComposure;
				}
				break;

			case BirdState.RegainComposure:
				RegainComposure();
				break;

			case BirdState.FlyAway:
				// Lies 100 times the walkArea-to-bird offset beyond the bird, so it keeps heading
				// outward away from the ride.
				Vector3 awayPos = transform.position - (animalRide.walkArea.transform.position - transform.position) * 100;
				FlyTo(awayPos);
				if (Vector3.Distance(transform.position, animalRide.transform.position) > 100)
				{
					Destroy(gameObject);
				}
				break;

			default:
				break;
		}
	}

	void FlyTo(Vector3 flyToPoint)
	{
		Vector3 pos = transform.position;
		Vector3 newPos = flyToPoint;

		targetHeight -= fallSpeed * Time.deltaTime;

		if(curState == BirdState.InsectCatching)
		{
			// While chasing insects the height target cannot sink below the riding height.
			targetHeight = Mathf.Clamp(targetHeight, backSpot.y, targetHeight);
		}

		newPos.y = pos.y;
		birdGraphics.LookAt(newPos);

		stopTimer -= Time.deltaTime;
		// Flaps when lower than the target's height plus horizontal distance divided by
		// declineAngle and the cooldown is over; with declineAngle 4 and the target 8 units away,
		// it flaps while less than 2 units above it.
		if (pos.y < flyToPoint.y + Vector3.Distance(pos, newPos) / declineAngle && stopTimer <= 0)
		{
			GameController.PlaySoundFromArray(flapSounds, audioSrc, 1.5f);
			anim.SetTrigger("Flap");
			targetHeight += flapForce;
			stopTimer = 0.5f;
		}

		pos = Vector3.MoveTowards(pos, newPos, moveSpeed * Time.deltaTime);
		// Each call covers deltaTime * flapSpeed of the gap. For example, 0.02 * 5 moves 10% of the
		// way.
		rb.MovePosition(Vector3.Lerp(transform.position, new Vector3(pos.x, targetHeight, pos.z), Time.deltaTime * flapSpeed));
	}

	void OnCollisionEnter(Collision other)
	{
		Transform otherParent = other.collider.transform.root;
		if (otherParent.CompareTag("Player"))
		{
			PlayerScript player = otherParent.GetComponent<PlayerScript>();
			// dead stops a second contact from counting the bird again before Destroy takes effect
			// at the end of the frame.
			if (player.demonMode && !dead)
			{
				// A bird that has flown away was already taken off curBirds.
				if (!flownAway)
				{
					GameController.curBirds--;
				}
				dead = true;
				player.AdjustStamina(50);
				GameController.insectsEaten += 5;
				GameObject curFx = Instantiate(bloodFx, transform.position, Quaternion.identity);
				GameController.PlaySoundAtPosition(tweetSound, transform.position, 1);
				GameController.PlaySoundAtPositionFromArray(crunchSounds, player.transform.position, 0.5f);
				Destroy(curFx, 3);
				Destroy(gameObject);
			}
			GameController.PlaySound(tweetSound, audioSrc, 1);
			beakAnim.SetTrigger("Tweet");
			pushCount++;
			// Doubles the current velocity and lets the bird tumble freely for 0.1 s in Pushed
			// before damping starts.
			rb.velocity *= 2;
			curState = BirdState.Pushed;
		}
	}

	void RegainComposure()
	{
		stopTimer -= Time.deltaTime;
		if(stopTimer <= 0)
		{
			anim.SetTrigger("Flap");
			stopTimer = 0.25f;
		}

		Vector3 ourRotation = new Vector3(0, transform.eulerAngles.y, 0);
		// Velocity eases toward zero at half the rate the rotation eases back to upright.
		regainVel = Vector3.Lerp(regainVel, Vector3.zero, regainSpeed / 2f * Time.deltaTime);
		regainRot = Vector3.Lerp(regainRot, ourRotation, regainSpeed * Time.deltaTime);
		rb.velocity = regainVel;
		transform.eulerAngles = regainRot;

		// Both must fall under their cutoffs; with the defaults, speed below 1 and an Euler
		// difference below 30 degrees.
		if(Vector3.Distance(regainVel, Vector3.zero) < regainVelCutoff && Vector3.Distance(regainRot, ourRotation) < regainRotCutoff)
		{
			rb.velocity = Vector3.zero;
			transform.eulerAngles = ourRotation;
			ResetRigidBody();

			// Final birb condition
			if(pushCount >= 3)
			{
				curState = BirdState.FlyAway;
				// This is lowered the first time the bird leaves, which frees a slot for the spawner.
				// A push while flying away brings it back here, and it is not lowered again.
				if (!flownAway)
				{
					GameController.curBirds--;
					flownAway = true;
				}
			}
			else
			{
				curState = BirdState.GoBack;
			}
		}
	}

	/// <summary>
	/// Clears motion, re-enables rotation with heavy angular drag, and levels body and graphics to
	/// yaw only.
	/// </summary>
	void ResetRigidBody()
	{
		rb.velocity = Vector3.zero;
		rb.ResetInertiaTensor();
		rb.ResetCenterOfMass();
		rb.freezeRotation = false;
		rb.angularDrag = 100;
		rb.rotation = Quaternion.identity;
		rb.inertiaTensorRotation = Quaternion.identity;
		transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
		birdGraphics.eulerAngles = new Vector3(0, birdGraphics.eulerAngles.y, 0);
	}

	void CheckForInsects()
	{
		// Find closest bee
		InsectScript closest = null;
		float minDist = insectInterestDist;
		// Insects destroyed since GameController last rebuilt allInsects compare equal to null and
		// are skipped.
		foreach(InsectScript curInsect  in GameController.allInsects)
		{
			if(curInsect == null)
			{
				continue;
			}
			float dist = Vector3.Distance(curInsect.transform.position, transform.position);
			// Only insects strictly closer than insectInterestDist qualify; if none does, the
			// state is left unchanged.
			if(dist < minDist)
			{
				closest = curInsect;
				minDist = dist;
			}
		}
		if(closest != null)
		{
			targetInsect = closest;
			curState = BirdState.InsectCatching;
		}
	}

	Vector3 GetBackSpot()
	{
		// Y is 0 here because Update overwrites backSpot.y every frame.
		return new Vector3(Random.Range(animalRide.walkArea.bounds.min.x, animalRide.walkArea.bounds.max.x),
							0,
							Random.Range(animalRide.walkArea.bounds.min.z, animalRide.walkArea.bounds.max.z));
	}

	public void EatAnimation()
	{
		beakAnim.SetTrigger("Tweet");
	}
}

/*
 * Controls a bird: Update reads the tweet, flap and dash buttons and counts down demon mode, and
 * FixedUpdate turns that input into movement. Each flap raises a target height. The transform
 * eases toward that height every physics step, and the height sinks while the bird is airborne.
 * Horizontal velocity follows the camera's axes, except during a dash. Stamina gates flaps and
 * dashes, and AdjustStamina is also called from outside.
 */
using UnityEngine;

public class PlayerScript : MonoBehaviour
{

    [Header("Speeds")]
    public float dashForce;
    public float flapForce;
    public float flapSpeed;
    public float moveSpeed;
    public float fallSpeed;

    [Header("Ground")]
    public LayerMask groundMask;
    public float groundDist;

    [Header("Audio")]
    public AudioClip[] flapSounds;
    public AudioClip[] normalTweetSounds, demonTweetSounds;
    AudioClip[] curTweetSounds;

    [Header("Misc")]
    public float dashTime;
    bool isGrounded;
    float targetHeight;
    bool dashing;
    bool dashPressed;
    float dashTimer;
    Vector3 oldPos;
    Vector3 vel;
    Animator anim;
    Animator beakAnim;
    Rigidbody rb;
    AudioSource audioSrc;
    Camera cam;

    [Header("Demon Stuff")]
    public float demonTime;
    float demonTimer;
    public GameObject normalBird, demonBird;
    [HideInInspector] public bool demonMode;

    [Header("Stamina")]
    public int maxStamina = 100;
    public int curStamina = 100;
    [Range(1, 2)] public float lookAdjAgressiveness = 2;

    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponentInChildren<Animator>();
        // The beak animator sits under the first child of the animator's object. DemonMode repeats
        // this lookup after swapping models, so both models need that layout.
        beakAnim = anim.transform.GetChild(0).Find("Beak").GetComponent<Animator>();
        rb = GetComponent<Rigidbody>();
        audioSrc = GetComponent<AudioSource>();
        cam = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
        curTweetSounds = normalTweetSounds;

        // The timer starts full and is refilled when each dash ends, so every dash runs for about
        // dashTime.
        dashTimer = dashTime;
        // Starting the target at the spawn height keeps the first physics steps from moving the
        // bird vertically.
        targetHeight = transform.position.y;
    }

    // Update is called once per frame
    private void Update()
    {
        if (Input.GetButtonDown("Tweet"))
        {
            GameController.PlaySoundFromArray(curTweetSounds, audioSrc, 0f);
            beakAnim.SetTrigger("Tweet");
        }
        // Read here, as a frame may have no physics step; the next FixedUpdate uses it.
        if (Input.GetButtonDown("Dash"))
        { dashPressed = true; }
        // Example: with a target of 5 and a flapForce of 2, the target becomes 7, and FixedUpdate
        // then climbs toward it gradually.
        if (Input.GetButtonDown("Flap") && curStamina > 0)
        {
            AdjustStamina(-1);
            GameController.PlaySoundFromArray(flapSounds, audioSrc, 1.5f);
            anim.SetTrigger("Flap");
            targetHeight += flapForce;
        }
        if (demonMode)
        {
            demonTimer -= Time.deltaTime;
            if (demonTimer <= 0)
            { DemonMode(false); }
        }
    }

    void FixedUpdate()
    {
        Vector3 pos = transform.position;
        Debug.DrawRay(pos, -Vector3.up * groundDist, isGrounded ? Color.green : Color.red);
        isGrounded = Physics.Raycast(pos, -Vector3.up, groundDist, groundMask);
        anim.SetBool("IsGrounded", isGrounded);

        // The fraction is Time.fixedDeltaTime * flapSpeed. Example: 0.02 * 5 = 0.1, so each step
        // closes a tenth of the remaining gap.
        transform.position = Vector3.Lerp(transform.position, new Vector3(pos.x, targetHeight, pos.z), Time.fixedDeltaTime * flapSpeed);

        float horizontal = Input.GetAxis("Horizontal");
        float vertical = Input.GetAxis("Vertical");
        // While dashing, velocity is left alone, so the dash impulse carries the body until the
        // timer runs out.
        if (!dashing)
        {
            Vector3 forward = cam.transform.forward;
            Vector3 right = cam.transform.right;
            forward.y = transform.position.y;
            right.y = transform.position.y;
            vel = forward * vertical * moveSpeed + right * horizontal * moveSpeed;
            // Keeping the rigidbody's own vertical velocity stops this assignment from cancelling
            // gravity or a dash's vertical push.
            vel.y = rb.velocity.y;
            rb.velocity = vel;
        }
        else
        {
            dashTimer -= Time.deltaTime;
            if (dashTimer <= 0)
            {
                dashing = false;
                dashTimer = dashTime;
            }
        }

        anim.SetBool("IsMoving", Mathf.Abs(horizontal) + Mathf.Abs(vertical) > 0);

        pos = transform.position;
        float strength = lookAdjAgressiveness;
        // With the stick near rest, strength becomes 1 + horizontal, which lies between 0.85 and
        // 1.15.
        if (Mathf.Abs(horizontal) < 0.15f && Mathf.Abs(vertical) < 0.15f)
        { strength = 1 + horizontal; }
        Vector3 dir = oldPos - pos;
        // This leaves dir.y = (1 - strength) * (oldPos.y - pos.y). At strength 1 the pitch
        // flattens. At strength 2 a drop of 0.1 gives dir.y = -0.1.
        dir.y -= (oldPos.y - pos.y) * strength;
        Vector3 lookPos = transform.position + dir;
        Debug.DrawRay(transform.position, dir * -50, Color.cyan);
        transform.LookAt(lookPos);

        // The press is consumed here either way, so pressing during a dash discards it instead of
        // queuing it.
        if (dashPressed && !dashing && curStamina > 0)
        {
            AdjustStamina(-3);
            // -dir points from the previous position to the current one. If the bird did not move,
            // the impulse is zero but stamina is still spent.
            rb.AddForce(-dir * dashForce, ForceMode.Impulse);
            dashing = true;
        }
        dashPressed = false;

        if (!isGrounded)
        {
            targetHeight -= fallSpeed * Time.fixedDeltaTime;
        }
        else
        {
            // On the ground, pitch and roll are cleared and only the yaw is kept.
            transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
        }
        // The saved position is taken after the Lerp, before the physics step applies any dash
        // impulse.
        oldPos = pos;
    }

    public void AdjustStamina(int adj)
    {
        curStamina += adj;
        // Gains are capped at maxStamina, while costs are subtracted as given.
        if (curStamina > maxStamina)
        { curStamina = maxStamina; }
    }

    public void DemonMode(bool activate)
    {
        demonMode = activate;
        // The countdown restarts on every call, including a repeat activation while already in
        // demon mode.
        demonTimer = demonTime;
        normalBird.SetActive(!demonMode);
        demonBird.SetActive(demonMode);
        curTweetSounds = demonMode ? demonTweetSounds : normalTweetSounds;
        // Switching the animator makes the flap and movement parameters drive the visible model.
        anim = demonMode ? demonBird.GetComponent<Animator>() : normalBird.GetComponent<Animator>();
        beakAnim = anim.transform.GetChild(0).Find("Beak").GetComponent<Animator>();
    }

    public void EatAnimation()
    {
        // This fires the beak's tweet trigger without playing a sound.
        beakAnim.SetTrigger("Tweet");
    }
}

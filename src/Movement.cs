using UnityEngine;
using UnityEngine.InputSystem;

public class Movement : MonoBehaviour
{
    public Rigidbody rb;
    public KeyCode jumpKey;
    private bool jumpInput;
    private Vector2 movementInput;

    public float groundDrag = 5.0f; // Set in editor, change this variable to change drag when grounded
    public float maxSpeed; // Set in editor, change this variable to change max speed
    public float moveSpeed; // Set in editor, change this variable to change movement speed when moving on the ground
    public float airMoveSpeedMultiplier; // set in editor, change this variable to change movement speed when moving in the air
    public float jumpSpeed; // Set in editor, change this variable to change jump force
    public float airDrag; // Set in editor, change this variable to change drag when in the air
    public float extraGravity; // Set in editor, change this variable to change gravity when in the air

    private float jumpDelayTimer;
    private float jumpDelay = 0.4f;

    private Vector3 sceneStartLocation;
    public bool restartInput;
    public bool direction = true; // true is right, false is left, defauld is right despite rotation
    public Vector2 shootDirectionInput;
    private float airMultiplier = 1.0f;

    public Animator LBAnim;
    public Animator DSAnim;
    public GameObject LBMesh;
    public GameObject DSMesh;
    public GameObject LBSpine;
    public GameObject DSSpine;
    public GroundCheck groundCheck;

    //these are called via InputSystem
    public void OnMove(InputAction.CallbackContext ctx)
    { movementInput = ctx.ReadValue<Vector2>(); }
    public void OnJump(InputAction.CallbackContext ctx)
    { jumpInput = ctx.ReadValueAsButton(); }
    public void OnRestart(InputAction.CallbackContext ctx)
    { restartInput = ctx.ReadValueAsButton(); }
    public void OnShootDirection(InputAction.CallbackContext ctx)
    { shootDirectionInput = ctx.ReadValue<Vector2>(); }
    //------------------------------------
    void Start()
    {
        DontDestroyOnLoad(this); //so the character keeps items and positions between lvls
        sceneStartLocation = transform.position;
    }
    /// <summary>
    /// The position at this point, set by LevelFinish before loading, becomes the new restart
    /// location.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {//on lvl loaded so you can restart lvl and not spawn when entering lvl just once
        sceneStartLocation = transform.position;
    }
    void Update()
    {
        // This runs every frame while the button is held, so the player stays pinned at the start
        // until it is released.
        if (restartInput)
        { // resets position to start whenever you fail/restart
            rb.velocity = new Vector3(0, 0, 0);
            transform.position = sceneStartLocation;
        }

        if (jumpDelayTimer > 0) // Counts down the timer if it is greater than zero
        {
            jumpDelayTimer -= Time.deltaTime;
        }

        if (groundCheck.isGrounded) //if grounded air multiplier is 1 and drag is little
        {
            airMultiplier = 1f;
            rb.drag = groundDrag;
            // The 0.4 s timer stops a held button from firing another jump while the ground
            // trigger still reports contact after takeoff.
            if (jumpInput && jumpDelayTimer <= 0) // Jump only when grounded and the jump timer is finished
            {
                jumpDelayTimer = jumpDelay; // Start the jump timer
                rb.velocity = new Vector3(rb.velocity.x, 0, rb.velocity.z); // reset the upwards velocity, it goes fast if you jump when you are falling
                // An impulse gives an instant velocity change. Because vertical speed was zeroed
                // just before, every jump reaches the same height.
                rb.AddForce(new Vector3(0, jumpSpeed, 0), ForceMode.Impulse); // Jump impulse
            }
        }
        else//air multiplier and air drag when in the air
        {
            airMultiplier = airMoveSpeedMultiplier;
            rb.drag = airDrag;
        }
        if (DSAnim.isActiveAndEnabled)
        {//we could make the player just use the material change but would be alot harder to set it up right, so we do it like that
            // An x speed within ±1 counts as standing still, for both the animation and the facing
            // logic below.
            if (rb.velocity.x > 1 || rb.velocity.x < -1)
            {
                DSAnim.SetBool("Running", true);
            }
            else
            {
                DSAnim.SetBool("Running", false);
            }
            if (!groundCheck.isGrounded)
            {
                DSAnim.SetBool("Jumping", true);
            }
            else
            {
                DSAnim.SetBool("Jumping", false);
            }
        }
        if (LBAnim.isActiveAndEnabled)
        {
            if (rb.velocity.x > 1 || rb.velocity.x < -1)
            {
                LBAnim.SetBool("Running", true);
            }
            else
            {
                LBAnim.SetBool("Running", false);
            }
            if (!groundCheck.isGrounded)
            {
                LBAnim.SetBool("Jumping", true);
            }
            else
            {
                LBAnim.SetBool("Jumping", false);
            }
        }
        // The ±1 dead zone keeps the current facing while the player is nearly stopped.
        if (rb.velocity.x > 1)//only then chainging direction so players stay in place
        {
            direction = true;
        }
        if (rb.velocity.x < -1)
        {
            direction = false;
        }
        // Aim is checked after velocity, so aiming overrides movement for facing. Running right
        // while aiming left faces left.
        if (shootDirectionInput.x > 0)//precedense over the direction move if you moving forward and you aim backward
                                      //direction moving stops
        {
            direction = true;
        }
        if (shootDirectionInput.x < 0)
        {
            direction = false;
        }

        if (direction)
        {//flips player via y axis if he is turned right or not, smooth for player
            // Mesh yaw turns at 1000 degrees per second, so a 180° flip takes about 0.18 s. A yaw
            // of 0 faces right and 180 faces left.
            DSMesh.transform.eulerAngles = new Vector3(0, Mathf.MoveTowards(DSMesh.transform.eulerAngles.y, 0, Time.deltaTime * 1000), 0);
            LBMesh.transform.eulerAngles = new Vector3(0, Mathf.MoveTowards(LBMesh.transform.eulerAngles.y, 0, Time.deltaTime * 1000), 0);

        }
        else
        {
            DSMesh.transform.eulerAngles = new Vector3(0, Mathf.MoveTowards(DSMesh.transform.eulerAngles.y, 180, Time.deltaTime * 1000), 0);
            LBMesh.transform.eulerAngles = new Vector3(0, Mathf.MoveTowards(LBMesh.transform.eulerAngles.y, 180, Time.deltaTime * 1000), 0);
        }
    }

    /// <summary>
    /// This runs in LateUpdate, after animation, so the spine aim overrides the animated pose each
    /// frame.
    /// </summary>
    void LateUpdate()
    {
        //aiming stuff first to leaf blower script
        DSSpine.transform.LookAt(DSSpine.transform.position + new Vector3(shootDirectionInput.x, shootDirectionInput.y, 0));
        LBSpine.transform.LookAt(LBSpine.transform.position + new Vector3(shootDirectionInput.x, shootDirectionInput.y, 0));
        //rot by 90 degree
        if (shootDirectionInput.magnitude != 0)
        {
            DSSpine.transform.RotateAround(DSSpine.transform.position, DSSpine.transform.up, -90);
            LBSpine.transform.RotateAround(LBSpine.transform.position, LBSpine.transform.up, -90);
        }
    }

    void FixedUpdate()
    {
        //movement which by physics and apply
        HandleMovement();
        // Extra gravity is only applied in the air, as a continuous force each physics step.
        if (!groundCheck.isGrounded)// add extra gravity to players when in the air
        {
            rb.AddForce(Vector3.down * extraGravity, ForceMode.Force);
        }

    }

    private void HandleMovement()
    {
        // Stick values within ±0.3 are ignored as a dead zone.
        if (Mathf.Abs(movementInput.x) > 0.3f) // Prevent movement when we stop moving the gamepad or keyboard
        {
            // Force is only added while speed toward the input side is within maxSpeed. Pushing
            // against the current velocity always passes, so turning around is never blocked.
            if ((movementInput.x > 0 && rb.velocity.x <= maxSpeed) || (movementInput.x < 0 && rb.velocity.x >= -maxSpeed))
            {//adding force if we are not going too fast and in air turning is bit slower after all players are kids
                // airMultiplier scales the push, so control in the air differs from control on the
                // ground.
                rb.AddForce(new Vector3(movementInput.x * moveSpeed * airMultiplier, 0, 0), ForceMode.Force);
            }
        }
    }
}

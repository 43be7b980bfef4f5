/*
 * Reads the shoot trigger and aim stick from the Input System, and on each physics step pulls
 * rigidbodies toward the player while the trigger is held past 0.3 and the player is grounded.
 * When the stick is idle, aim falls back to the facing direction read from Movement. The audio
 * fades in while shooting, then fades out and stops.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class Vacuum : MonoBehaviour
{
    private float shootInput;
    public Vector2 shootDirectionInput;
    public Vector2 rawShootDirectionInput;
    public GroundCheck groundCheck;
    public float vacuumForce = 100f;
    public float maxDistance = 3f;
    public ParticleSystem pS;
    public AudioSource audioSource;
    private bool direction;
    public void OnShoot(InputAction.CallbackContext ctx)
    {
        shootInput = ctx.ReadValue<float>();
    }
    public void OnShootDirection(InputAction.CallbackContext ctx)
    {
        rawShootDirectionInput = ctx.ReadValue<Vector2>();
    }

    public void FixedUpdate()
    {
        direction = gameObject.GetComponent<Movement>().direction;
        // Any nonzero stick value wins; with no stick input and the player facing left, aim
        // becomes (-1, 0).
        if (rawShootDirectionInput.magnitude != 0)
        {
            shootDirectionInput = rawShootDirectionInput;
        }
        else if (direction)
        {
            shootDirectionInput = Vector2.right;
        }
        else
        {
            shootDirectionInput = Vector2.left;
        }
        if (shootInput > 0.3f)
        {
            if (!audioSource.isPlaying)
            {
                audioSource.Play();
            }
            if (audioSource.isPlaying && audioSource.volume != 1)
            {
                audioSource.volume = Mathf.Lerp(audioSource.volume, 1, Time.deltaTime * 4);
            }
            if (groundCheck.isGrounded)
            {//unlike the leafblower the vac doesnt shoot if not touching ground (visually not good)
                pS.Emit(3);
                // The box is half the object's world scale and is swept along the aim for up to
                // maxDistance; only the first hit is affected.
                if (Physics.BoxCast(transform.position, transform.lossyScale / 2.0f, shootDirectionInput, out RaycastHit hit, transform.rotation, maxDistance))
                {
                    if (hit.rigidbody)
                    {
                        // Force goes opposite the aim, so a crate hit to the right is pushed left,
                        // toward the player.
                        hit.rigidbody.AddForce(-shootDirectionInput * vacuumForce);
                    }
                }
            }
        }
        else
        {
            if (audioSource.volume > 0.01f)
            {
                // Fades out twice as fast as it fades in. Stop runs once volume is at 0.01 or below.
                audioSource.volume = Mathf.Lerp(audioSource.volume, 0, Time.deltaTime * 8);
            }
            else if (audioSource.isPlaying)
            {
                audioSource.Stop();
            }
        }
    }
}

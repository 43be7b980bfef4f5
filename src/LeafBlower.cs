using UnityEngine;
using UnityEngine.InputSystem;

public class LeafBlower : MonoBehaviour
{
  private float shootInput;
  public Vector2 shootDirectionInput;
  public Vector2 rawShootDirectionInput;
  public float leafBlowerForce = 100f;
  public float maxDistance = 3f;
  public ParticleSystem pS;
  public AudioSource audioSource;
  private bool direction;

  public void OnShoot(InputAction.CallbackContext ctx)
  {//recieves values from input systems to make blower shoot
    shootInput = ctx.ReadValue<float>();
  }
  public void OnShootDirection(InputAction.CallbackContext ctx)
  {//recieves values from input systems to determine where to shoot
    rawShootDirectionInput = ctx.ReadValue<Vector2>();
  }

  public void FixedUpdate()
  {
    // Facing comes from Movement on the same object and is only used when the aim stick is idle.
    direction = gameObject.GetComponent<Movement>().direction;
    if (rawShootDirectionInput.magnitude != 0)//if interacting with the aim stick it is used
    {
      shootDirectionInput = rawShootDirectionInput;
    }
    else if (direction)//if no spine interaction it flips so it knows where to shoot
    {
      shootDirectionInput = Vector2.right;
    }
    else
    {
      shootDirectionInput = Vector2.left;
    }
    // Trigger values at or below 0.3 count as released.
    if (shootInput > 0.3f)//0.3f is a good start + sound checks and starting new particle system for effect
    {
      if (!audioSource.isPlaying)
      {
        audioSource.Play();
      }
      if (audioSource.isPlaying && audioSource.volume != 1)
      {
        // Volume is eased toward 1 each physics step. With a 0.02 s step, 8% of the remaining gap
        // is closed per step.
        audioSource.volume = Mathf.Lerp(audioSource.volume, 1, Time.deltaTime * 4);
      }
      //box cast in the direction to move an object ahead
      pS.Emit(3);
      // A box the size of this object is swept along the aim up to maxDistance. Only the first hit
      // is pushed, and only if it has a rigidbody.
      if (Physics.BoxCast(transform.position, transform.lossyScale / 2.0f, shootDirectionInput, out RaycastHit hit, transform.rotation, maxDistance))
      {
        if (hit.rigidbody)
        {
          hit.rigidbody.AddForce(shootDirectionInput * leafBlowerForce);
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

using UnityEngine;

public class GroundCheck : MonoBehaviour
{
  public bool isGrounded;
  public LayerMask groundLayerMask; // Set in editor

  private void OnTriggerStay(Collider other)
  {
    // Checks if what ever we are colliding with is on the ground layer
    isGrounded |= other && ((1 << other.gameObject.layer) & groundLayerMask) != 0;
  }

  /// <summary>
  /// Leaving any collider clears the flag. The next OnTriggerStay with a ground-layer collider sets
  /// it again.
  /// </summary>
  private void OnTriggerExit(Collider other)
  {
    isGrounded = false;
  }
}

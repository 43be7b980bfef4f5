/*
 * When a Player-tagged collider enters, a coroutine closes the trap animation, moves that player
 * to spawnLocation, plays the clip once, and reopens the trap after one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BearTrap : MonoBehaviour
{
  public Vector3 spawnLocation;
  public Animator animator;
  public AudioSource audioSource;
  public AudioClip clip;

  private void OnTriggerEnter(Collider other)
  {//if player runs the coroutine
    if (other.gameObject.tag == "Player")
    {
      StartCoroutine(closeAndReOpen(other.gameObject.transform));
    }
  }

  IEnumerator closeAndReOpen(Transform transform)//closes and reopens bear trap
  {
    animator.SetBool("Closed", true);
    // The parameter shadows the component's own transform, so this moves the player and not the
    // trap.
    transform.position = spawnLocation;
    audioSource.PlayOneShot(clip);
    yield return new WaitForSeconds(1);
    animator.SetBool("Closed", false);
  }
}

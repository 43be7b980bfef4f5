/*
 * Counts Player-tagged colliders inside the trigger. When the count reaches two on a player
 * entering, it starts the "end" transition, waits 1.5 seconds, places the first two players found
 * at nextLevelStartLocation two units apart on x, and loads sceneName.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelFinish : MonoBehaviour
{
  private int playersFinished;
  public Animator transitionAnim;
  public string sceneName;
  public Vector3 nextLevelStartLocation;
  private void OnTriggerEnter(Collider other)
  {
    if (other.gameObject.tag == "Player")
    {//if player finished level counter +1
      playersFinished++;
    }
    // Clamping keeps extra enter events from pushing the count past 2, and extra exits from taking
    // it below 0.
    playersFinished = Mathf.Clamp(playersFinished, 0, 2);
    if (other.gameObject.tag == "Player" && playersFinished == 2)
    {
      StartCoroutine(LoadScene());
    }
  }
  private void OnTriggerExit(Collider other)
  {//if player goes off the counter -1
    if (other.gameObject.tag == "Player")
    {
      playersFinished--;
    }
    playersFinished = Mathf.Clamp(playersFinished, 0, 2);
  }

  IEnumerator LoadScene()
  {
    transitionAnim.SetTrigger("end");
    yield return new WaitForSeconds(1.5f);
    GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
    players[0].transform.position = nextLevelStartLocation;
    players[1].transform.position = nextLevelStartLocation + new Vector3(2, 0, 0);
    SceneManager.LoadScene(sceneName);
  }
}

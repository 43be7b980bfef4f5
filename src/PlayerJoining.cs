using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerJoining : MonoBehaviour
{
  public Movement movement; // ref to movement
  private GameObject[] players; // array of all players
  public Vector3[] spawnLocationPlayer; // array of spawn locations for the 2 players
  public Material[] playerMaterial; // array of the 2 material for the 2 players
  public GameObject[] playerBodies; // array of the 2 bodies for the 2 players
  public CameraController cameraController; // ref to camera controller

  /* THIS SCRIPT IS THE SPAWN FOR THE PLAYER INTO THE LEVEL */

  void Start()
  {//on lvl starts

    // The player count at scene start decides the setup. With two players, the first in the
    // returned array gets the leaf blower and the second gets the vacuum.
    players = GameObject.FindGameObjectsWithTag("Player"); // all gameobjects with tag player are loaded
    if (players.Length == 1) // if 1 player is joined
    {
      transform.Find("KidLeafBlower").gameObject.SetActive(true); // enables specyfic player gameObject (nothing else should be on the gameobjects)
      transform.position = spawnLocationPlayer[0]; // sets position to the 1st spawn location

    }
    else if (players.Length == 2)
    {
      players[0].GetComponent<LeafBlower>().enabled = true; // enables input reading in leafblower script
      players[1].GetComponent<Vacuum>().enabled = true;
      players[0].transform.Find("KidLeafBlower").gameObject.SetActive(true);
      players[1].transform.Find("KidDustSucker").gameObject.SetActive(true); // enables specyfic gameObject
      for (int i = 0; i < players.Length; i++)
      {
        // Movement is enabled here for every player once both exist, so input only drives them
        // from this point.
        players[i].GetComponent<Movement>().enabled = true; // enables input reading in the movement player
        players[i].transform.position = spawnLocationPlayer[i]; // sets the position to spawn location
      }
    }
  }

}

using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerJoiningGUI : MonoBehaviour
{
  public TextMeshPro text;
  private GameObject[] players; // all gameobjects with tag player
  public CameraController cameraController; // ref to cameracontroller
  public TextMeshPro title;
  public GameObject panel;

  public void Start()
  { //default noone joined text

    text.text = "Player 1: Press start to join\nPlayer 2: Press start to join";
  }

  /// <summary>
  /// Recounts players on every join. On the second join the panel and text are hidden and both
  /// players become camera targets.
  /// </summary>
  public void OnPlayerJoined()
  {
    players = GameObject.FindGameObjectsWithTag("Player"); // gameobjects with tag
    if (players.Length == 1)
    {
      text.text = "Player 1: Connected\nPlayer 2: Press start to join"; // 1 player has joined
    }
    else if (players.Length == 2)
    { // 2 players joined
      text.enabled = false; // disables text
      panel.SetActive(false);
      for (int i = 0; i < players.Length; i++)
      {
        // Targets are appended, not replaced, so the list grows by two each time this runs with
        // two players present.
        cameraController.targets.Add(players[i].transform); // for all players set them as transform targets for the camera controller
      }
    }
  }
}
